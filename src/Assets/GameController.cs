using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GameController : MonoBehaviour
{
		public static GameController Instance { get; set; }
		int gameStatus;
		List<int> previousGameStatus;

		int score;

		int tutorialStep;
		bool introPlayed;
		bool isDoubleRoses;
		bool isDoubleCarrots;
		bool gameOver;
		bool isGameOverByDistance;
		bool isCheckStatus;
		bool isContinue;
		bool isAd;

		float timerContinue;

		GameObject[] bulls;
		GameObject[] carrots;
		int bullsCount;
		int carrotsCount;

		bool isTutorial;
		bool isTutorialRose;
		bool isTutorialCarrot;
		bool isTutorialBull;

		bool isTransitionEffect;

		void Awake ()
		{
				Instance = this;
		}

		void Start ()
		{
				// Runs in Start so the other controllers' Instance fields, set in their Awake,
				// already exist.
				Init ();
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		void Update ()
		{
				if (!GameOver) {
						// Game status for initial screen
						if (GameStatus == GameConstants.GAME_STATUS_INIT_INTRO) {
								if (UIController.Instance.IsFinishedTransitionEffect ()) {
										// Start the initial intro
										IntroBunnyController.Instance.PlayIntro ();
										// Show the banner skip text
										UIController.Instance.ShowSkipIntroButton (true);    
								}
						}
				} else {
						// Show the GameOver screen

						if (GamePreferences.Instance.FirstGame == GameConstants.FIRST_GAME_ON) {
								GamePreferences.Instance.FirstGame = GameConstants.FIRST_GAME_OFF;
						}

						if (!isTransitionEffect) {
								// Show the transition effect
								UIController.Instance.UpdateTransitionEffect (true);
								// The game over transition is started only once per game over, and
								// its finish is polled on later frames.
								isTransitionEffect = true;
						} else {

								// Show the transition effect
								if (UIController.Instance.IsFinishedTransitionEffect () && !isCheckStatus) {
										// After one continue, the next game over goes straight to
										// stats, so each run gets a single continue until InitGame
										// clears isContinue.
										if (!isContinue) {
												// While IsAd is set, neither the countdown nor the
												// switch to stats happens.
												if (!IsAd) {
														// If let the timer do the job and not wait for user tap
														// Check if the ad reward video are ready
														if (AdsVideoController.Instance.IsRewardedVideoReady () && !Instance.IsTutorial) {
																// When is tutorial never show
																if (gameStatus != GameConstants.GAME_STATUS_CONTINUE) {
																		SoundController.Instance.PlayHealSceneSound (true);
																		gameStatus = GameConstants.GAME_STATUS_CONTINUE;
																		UIController.Instance.UpdateUI ();
																}
																// Time to continue
																if (timerContinue >= 0) {
																		timerContinue -= Time.deltaTime;
																} else {
																		GoToStats ();
																		timerContinue = 0f;
																}
														
																// Update the UI continue timer text
																UIController.Instance.UpdateContinueTimerText ((((int)timerContinue)).ToString ());
														} else {
																// If not go to the stats screen
																GoToStats ();
														}
												}
										} else {
												// If not go to the stats screen
												GoToStats ();
										}
								}
						}
				}
		}

		void OnApplicationPause (bool pauseStatus)
		{
				// Auto-pause applies only during normal play when the app is backgrounded, never
				// in the tutorial or on other screens.
				if (pauseStatus && GameStatus == GameConstants.GAME_STATUS_PLAY && !Instance.IsTutorial) {
						UIController.Instance.OnClickPause ();
				}
		}

		void CheckBestScore ()
		{
				// If score is greater 0 and is greater the best score
				if (score >= GamePreferences.Instance.BestScore && score > 0) {
						GamePreferences.Instance.BestScore = score;
						UIController.Instance.newRecordText.text = LanguageController.Instance.GetLanguageString (GameConstants.UI_NEW_RECORD);
				}

				// Check about the PlayGames leaderboard
				PlayServicesController.Instance.CheckAndUpdateBestScoreData ();
		}

		void Init ()
		{
				// global:: is needed because the GameStatus property hides the GameStatus type
				// inside this class.
				gameStatus = global::GameStatus.MENU;
				introPlayed = false;
	
				previousGameStatus = new List<int> ();
	
				// Only active tagged objects are found, so bulls and carrots must start enabled;
				// InitCarrotsAndBulls hides them later.
				Bulls = GameObject.FindGameObjectsWithTag (GameConstants.TAG_BULL);
				Carrots = GameObject.FindGameObjectsWithTag (GameConstants.TAG_CARROT);

				UIController.Instance.UpdateUI ();
		}

		public void InitIntro ()
		{
				//Init the game status, called when transition curtain is close at the press start button
		
				//Intro
				score = 0;
				introPlayed = true;
				isCheckStatus = false;
				isContinue = false;
				isTransitionEffect = false;
				timerContinue = GameConstants.TIME_CONTINUE;
				IsAd = false;
	
				//Tutorial
				TutorialStep = 0;
				IsTutorialRose = false;
				IsTutorialCarrot = false;
				IsTutorialBull = false;
		
				//Bulls
				BullsCount = 0;
	
				//Gameover
				IsGameOverDistanceRose = false;
	
				// The tutorial runs whenever the stored preference is anything other than
				// TUTORIAL_BOOLEAN_ON.
				IsTutorial = GamePreferences.Instance.Tutorial == GameConstants.TUTORIAL_BOOLEAN_ON ? false : true;
	
				//Sound
				SoundController.Instance.StopRuleteSound ();
				SoundController.Instance.PlayBunnyRunSound (SoundController.BunnyRunSounds.Go, false);
				SoundController.Instance.PlayEarthShakeSound (false);
				SoundController.Instance.StopBunnySound ();
				SoundController.Instance.StopPeopleSound ();
				SoundController.Instance.StopIntroSound ();
				SoundController.Instance.StopBullSound ();
		
				SoundController.Instance.PlayMenuSound (SoundController.MenuSounds.Button);
		
				//Inits
				//Carrots and bulls
				InitCarrotsAndBulls ();
		
				//Bunny
				BunnyController.Instance.InitIntro ();
		
				//Camera
				CameraController.Instance.ShakeOff ();
		
				//Environment
				EnvironmentController.Instance.Init ();
		
				//Intro
				IntroBunnyController.Instance.Init ();

				//Mission
				MissionController.Instance.InitGame ();
		
				//Power up
				PowerUpTimerController.Instance.Init ();
		
				//Rose
				RoseController.Instance.gameObject.SetActive (true);
				RoseController.Instance.InitIntro ();
		
				//Sound
				SoundController.Instance.Init ();
		
				//Game over status
				GameOver = false;
				//Game status
				GameStatus = GameConstants.GAME_STATUS_INIT_INTRO;
		
				//Init UI
				UIController.Instance.UpdateScore ();
				UIController.Instance.newRecordText.text = string.Empty;
				UIController.Instance.ShowDistanceWarning (false);
				UIController.Instance.UpdateUI ();
		
				// The curtain opens last, after all state and UI have been reset.
				UIController.Instance.UpdateTransitionEffect (false);	
		}

		public void InitGame ()
		{
				//Init the game status, called when transition curtain is close after enter at game for the first time or restart a game over

				//Intro
				score = 0;
				isCheckStatus = false;
				isContinue = false;
				timerContinue = GameConstants.TIME_CONTINUE;
				isTransitionEffect = false;
				IsAd = false;
	
				//Tutorial
				TutorialStep = 0;
				IsTutorialRose = false;
				IsTutorialCarrot = false;
				IsTutorialBull = false;
		
				//Bulls
				BullsCount = 0;
	
				//Gameover
				IsGameOverDistanceRose = false;
	
				IsTutorial = GamePreferences.Instance.Tutorial == GameConstants.TUTORIAL_BOOLEAN_ON ? false : true;
	
				//Sound
				SoundController.Instance.StopRuleteSound ();
				SoundController.Instance.PlayBunnyRunSound (SoundController.BunnyRunSounds.Go, false);
				SoundController.Instance.PlayEarthShakeSound (false);
				SoundController.Instance.StopBunnySound ();
				SoundController.Instance.StopPeopleSound ();
				SoundController.Instance.StopIntroSound ();
				SoundController.Instance.StopBullSound ();
		
				SoundController.Instance.PlayMenuSound (SoundController.MenuSounds.Button);
		
				//Inits					
				//Carrots and bulls
				InitCarrotsAndBulls ();
		
				//Bunny
				BunnyController.Instance.InitGame ();
		
				//Camera
				CameraController.Instance.ShakeOff ();
		
				//Environment
				EnvironmentController.Instance.Init ();
		
				//Intro
				IntroBunnyController.Instance.bunny.SetActive (false);

				//Mission
				MissionController.Instance.InitGame ();
		
				//Power up
				PowerUpTimerController.Instance.Init ();
		
				//Rose
				RoseController.Instance.Init (IsDoubleRoses);
		
				//Sound
				SoundController.Instance.Init ();
		
				// The tutorial starts without rose, carrots or bulls; none of them are activated
				// here.
				if (!IsTutorial) {
						// No tutorial
						RoseController.Instance.gameObject.SetActive (true);
			
						//Carrots and bulls
						CarrotsInit ();
						CheckDifficultyAndInitBulls ();
			
						// Update UI
						UIController.Instance.UpdateScoreRoseObject (true);
						UIController.Instance.UpdatePauseButton (true);
				} else if (IsTutorial) {
						// Tutorial hides the header score and pause for instructions
						RoseController.Instance.gameObject.SetActive (false);
						UIController.Instance.UpdateScoreRoseObject (false);
						UIController.Instance.UpdatePauseButton (false);
				}
		
				//Reference the games played for later condition to show game guide at the stats screen
				GamePreferences.Instance.GamesPlayed++;
		
				//Game over status
				GameOver = false;
				//Game status
				GameStatus = GameConstants.GAME_STATUS_PLAY;
		
				//Init UI
				UIController.Instance.UpdateScore ();
				UIController.Instance.newRecordText.text = string.Empty;
				UIController.Instance.ShowDistanceWarning (false);
				UIController.Instance.UpdateUI ();
		
				UIController.Instance.UpdateTransitionEffect (false);
		}
	
		public void Continue ()
		{
				// Continue the game status, called when press continue button at the game over screen
				isCheckStatus = false;
				isContinue = true;
				isTransitionEffect = false;
				IsAd = false;
				timerContinue = GameConstants.TIME_CONTINUE;
	
				// Fade out the stats song and show especial sound "continue";;
				SoundController.Instance.PlayHealSceneSound (false);
		
				// That condition is necessary because if the game are out of rose field and the ad starts the rose deactivates and the analytic game over sound
				// stops. I decide to activate that rose when the ad happens when the player is interacting
				if (IsGameOverDistanceRose) {
						// The rose is re-initialised only when the game ended by distance.
						RoseController.Instance.Init (IsDoubleRoses);
						IsGameOverDistanceRose = false;
				}
		
				// Continue the bunny
				BunnyController.Instance.ContinueGame ();

				// Init power ups until the bunny dies
				PowerUpTimerController.Instance.Init ();

				// Hide all bulls at the scene for recause the start and continue reseted
				for (int i = 0; i < Bulls.Length; i++) {
						Bulls [i].SetActive (false);
				}
		
				// Based on the current bunny score, adjust the bulls amount  
				CheckDifficultyAndInitBulls ();
		
				GameOver = false;
				GameStatus = GameConstants.GAME_STATUS_PLAY;
		
				UIController.Instance.ShowDistanceWarning (false);
				UIController.Instance.UpdateUI ();
		
				// The curtain opens only after the bulls and status are restored.
				UIController.Instance.UpdateTransitionEffect (false);
		}
	
		void InitCarrotsAndBulls ()
		{
				// Turn off all carrots and bulls
				for (int i = 0; i < Carrots.Length; i++) {
						Carrots [i].SetActive (false);
				}
		
				for (int i = 0; i < Bulls.Length; i++) {
						Bulls [i].SetActive (false);
				}	
		}

		public void InitGameRewardDoubleRoses ()
		{
				// The reward flags are exclusive, and InitGame never clears them, so they stay set
				// for later runs.
				IsDoubleRoses = true;
				IsDoubleCarrots = false;
				InitGame ();
		}

		public void InitGameRewardDoubleCarrots ()
		{
				IsDoubleRoses = false;
				IsDoubleCarrots = true;
				InitGame ();
		}
	
		public void CarrotsInit ()
		{
				//Turn on 4 carrots or 8 when double award is active and reset them
				CarrotsCount = IsDoubleCarrots ? 8 : 4;
				// Carrots beyond CarrotsCount are turned off. If the scene holds fewer than 4 or
				// 8, only those present are used.
				for (int i = 0; i < Carrots.Length; i++) {
						if (i < CarrotsCount) {
								Carrots [i].SetActive (true);
								Carrots [i].GetComponent<CarrotController> ().Init ();
						} else {
								Carrots [i].SetActive (false);
						}
				}
		}
	
		public void GoToStats ()
		{
				// Go to the stats screen
		
				// Check for the best score
				CheckBestScore ();
		
				timerContinue = 0f;
				// Sets the field directly; GameStatus does the same.
				gameStatus = GameConstants.GAME_STATUS_STATS;
		
				// Update UI
				UIController.Instance.UpdateUI ();
		
				// Just a boolean to not update UI many times
				isCheckStatus = true;
		
				// Fade out the heal scene sound
				SoundController.Instance.PlayHealSceneSound (false);

				// Index of the play background music (0 is this stats screen song)
				MusicController.Instance.IndexPlaySource = 0;
		}
	
		public void CheckDifficultyAndInitBulls ()
		{
				//Check if the bulls amount are lower than the total to show the next active bull
				if (BullsCount < Bulls.Length) {
						// Bull count follows score plus one, capped at the pool size. Score 3 with
						// 10 bulls gives 4, and once all bulls are in use it stops recomputing.
						BullsCount = Mathf.Min (Score + 1, Bulls.Length);
				}
				for (int i = 0; i < BullsCount; i++) {
						// Only inactive bulls are re-initialised, so running bulls keep their
						// state. Continue hides all bulls first so every one gets Init again.
						if (!Bulls [i].activeInHierarchy) {
								Bulls [i].SetActive (true);
								Bulls [i].GetComponent<BullController> ().Init ();
						}
				}
		}
	
		//Variables
		public int GameStatus {
				get { return gameStatus; }
				set { gameStatus = value; }
		}
	
		public int PreviousGameStatus {
				// This works as a stack: the setter pushes and the getter peeks. Last throws on an
				// empty list, which is the state after Init.
				get { return previousGameStatus.Last (); }
				set { previousGameStatus.Add (value); }
		}
	
		public void RemovePreviousGameStatus ()
		{
				// Pops the latest status; on an empty list RemoveAt(-1) throws.
				previousGameStatus.RemoveAt (previousGameStatus.Count - 1);
		}
	
		public int Score {
				get { return score; }
				set { score = value; }
		}
	
		public bool GameOver {
				get { return gameOver; }
				set { gameOver = value; }
		}
	
		public GameObject[] Bulls {
				get { return bulls; }
				set { bulls = value; }
		}
	
		public GameObject[] Carrots {
				get { return carrots; }
				set { carrots = value; }
		}
	
		public int BullsCount {
				get { return bullsCount; }
				set { bullsCount = value; }
		}
	
		public int CarrotsCount {
				get { return carrotsCount; }
				set { carrotsCount = value; }
		}

		public bool IsGameOverDistanceRose {
				get { return isGameOverByDistance; }
				set { isGameOverByDistance = value; }
		}

		public bool IsTutorial {
				get { return isTutorial; }
				set { isTutorial = value; }
		}

		public int TutorialStep {
				get { return tutorialStep; }
				set { tutorialStep = value; }
		}

		public bool IsTutorialCarrot {
				get { return isTutorialCarrot; }
				set { isTutorialCarrot = value; }
		}

		public bool IsTutorialRose {
				get { return isTutorialRose; }
				set { isTutorialRose = value; }
		}

		public bool IsTutorialBull {
				get { return isTutorialBull; }
				set { isTutorialBull = value; }
		}

		public bool IsDoubleRoses {
				get { return isDoubleRoses; }
				set { isDoubleRoses = value; }
		}

		public bool IsDoubleCarrots {
				get { return isDoubleCarrots; }
				set { isDoubleCarrots = value; }
		}

		public bool IsAd {
				get { return isAd; }
				set { isAd = value; }
		}

		public bool IntroPlayed {
				get { return introPlayed; }
				set { introPlayed = value; }
		}
}
