// The game's states, as GameController.GameStatus holds them
public static class GameStatus
{
		/// <summary>
		/// All ten values from 0 to 9 are distinct; GameConstants copies several of them under its
		/// own names.
		/// </summary>
		public const int MENU = 0;
		public const int INTRO = 1;
		public const int GAME = 2;
		public const int CONTINUE = 3;
		public const int STATS = 4;
		public const int PAUSE = 5;
		public const int SETTINGS = 6;
		public const int QUIT = 7;
		public const int CUSTOMIZE = 8;
		public const int REWARD = 9;
}

public static class GameStatusType
{
		public const int Game = GameStatus.GAME;
		/// <summary>
		/// 10 is one past REWARD, so it matches no GameStatus value.
		/// </summary>
		public const int TutorialPopup = 10;
}
