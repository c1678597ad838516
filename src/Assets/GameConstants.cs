/// <summary>
/// Shared constants. The GAME_STATUS_ names copy GameStatus values at compile time. The tags are
/// the ones Scene.Build gives bulls and carrots. There are keys for localized texts, the seconds of
/// the continue screen, preference values, the tutorial step for going to the rose, the compass's
/// sprite offset and animation state names, and the names of the customize bunny's images.
/// Scene.Build finds every field whose name starts with BUNNY_ by reflection and makes one Image
/// named by its value, so adding such a constant adds an image.
/// </summary>
public static class GameConstants
{
		// Game status
		public const int GAME_STATUS_INIT_INTRO = GameStatus.INTRO;
		public const int GAME_STATUS_PLAY = GameStatus.GAME;
		public const int GAME_STATUS_CONTINUE = GameStatus.CONTINUE;
		public const int GAME_STATUS_STATS = GameStatus.STATS;
		public const int GAME_STATUS_CUSTOMIZE_BUNNY = GameStatus.CUSTOMIZE;

		// Tags
		public const string TAG_BULL = "Bull";
		public const string TAG_CARROT = "Carrot";

		// Texts
		public const string UI_NEW_RECORD = "ui_new_record";
		public const string EGO_TEXT_PREFIX = "ego_text_";
		public const int EGO_TEXT_COUNT = 10;

		// Seconds on the continue screen
		public const float TIME_CONTINUE = 5f;

		// Preferences
		public const int FIRST_GAME_ON = 0;
		public const int FIRST_GAME_OFF = 1;
		public const int TUTORIAL_BOOLEAN_ON = 0;

		// Tutorial
		public const int TUTORIAL_STEP_GO_GET_THE_ROSE = 7;

		// Compass
		public const float COMPASS_SPRITE_ROTATION_OFFSET = 90f;
		public const string ANIM_COMPASS_WARNING = "Compass_Warning";
		public const string ANIM_COMPASS_IDLE = "Compass_Idle";

		// Customize bunny images
		public const string BUNNY_BODY = "bunny_body";
		public const string BUNNY_LEFT_CHEEK = "bunny_left_cheek";
		public const string BUNNY_RIGHT_CHEEK = "bunny_right_cheek";
		public const string BUNNY_LEFT_EAR = "bunny_left_ear";
		public const string BUNNY_RIGHT_EAR = "bunny_right_ear";
		public const string BUNNY_LEFT_HAND = "bunny_left_hand";
		public const string BUNNY_RIGHT_HAND = "bunny_right_hand";
		public const string BUNNY_TAIL = "bunny_tail";
}
