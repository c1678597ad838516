/*
 * Runs the game's screen layer from the single GameStatus held by GameController. UpdateUI turns
 * on only the panel whose status matches, then refreshes the settings toggles, localized labels,
 * counters and per-screen assets. Button handlers change GameStatus first, often saving the old
 * value in PreviousGameStatus so Back can return to it, and then call UpdateUI, so the refresh
 * always sees the new state. BackButton, reached from the Escape key, picks the handler a back
 * press should run for each status. Other controllers use the static Instance to push score,
 * mission, ego, power-up and transition updates into the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIController : MonoBehaviour, IUI
{
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one every other script reaches.
	/// </summary>
	public static UIController Instance { get; set; }
	
	/// <summary>
	/// Written by ShowQuitScene and read by OnClickGameCrossPromotion, so the promoted link matches
	/// the name and sprite last shown on the quit panel; being static, it is shared by all
	/// instances.
	/// </summary>
	private static int crossGameIndex;
	
	[Header("UI Texts")]
	public Text[] scoreTexts;
	public Text egoText;
	public Text missionText;
	public Text continueTimerText;
	
	public Text soundText;
	public Text musicText;
	public Text tutorialText;
	public Text languageText;
	public Text crossGameText;
	public Text newRecordText;
	public Text[] bestScoreTexts;
	public Text[] gamesPlayedTexts;
	public Text[] GPSStatusText;
	
	public Text menuPlayGameText;
	public Text introSkipText;
	public Text tutorialInGameText;
	public Text rewardBonusContinueText;
	
	public Text pauseText;
	public Text pauseHighscoreText;
	public Text pauseAchievementsText;
	public Text pauseCustomizeText;
	public Text pauseGoToMenuText;
	public Text pauseRestartText;
	public Text pauseResumeText;
	
	public Text continueText;
	public Text continueNoThanksText;
	
	public Text statsScoreText;
	public Text statsShareScoreText;
	public Text statsInviteFriendText;
	public Text statsRestartText;
	public Text statsGoToMenuText;
	
	public Text settingsText;
	public Text settingsShareGameText;
	public Text settingsPlayMoreText;
	
	public Text quitCrossPromoText;
	public Text quitText;
	public Text quitRateText;
	public Text quitQuitText;
	
	public Text customizeEarsText;
	public Text customizeTailText;
	public Text customizeColorText;
	
	public Text rewardText;
    public Text rewardMotivationText;
    public Text rewardSpinText;   
    public Text rewardBonusText;
    public Text rewardNoThanksText;

	[Header("UI Sprites")]
	public Sprite[] powerUpSprites;
    public Sprite[] powerUpStackSprites;
	/// <summary>
	/// Each toggle sprite pair uses index 0 for off and index 1 for on, matching the 0/1 values
	/// stored in GamePreferences.
	/// </summary>
	public Sprite[] soundSprites;
	public Sprite[] musicSprites;
	public Sprite[] tutorialSprites;
	public Sprite[] crossGameSprites;
	public Image soundImage;
	public Image musicImage;
	public Image tutorialImage;
	public Image crossGameImage;
	
	[Header("UI GameObjects")]
	public GameObject menuUI;
	public GameObject gameUI;
	public GameObject missionsUI;
	public GameObject introUI;
	public GameObject continueUI;
	public GameObject statsUI;
	public GameObject pauseUI;
	public GameObject settingsUI;
	public GameObject quitUI;
	public GameObject customizeUI;
    public GameObject rewardUI;    
    
    public GameObject rewardNoThanksButton;
    public GameObject skipIntroButton;
    public GameObject powerUpButton;
	/// <summary>
	/// The length of this array caps how many stacked power-ups can be shown at once.
	/// </summary>
	public GameObject[] powerUpStackButtons;
	public GameObject distanceWarning;
	public GameObject scoreRoseObject;
	public GameObject pauseButton;
	public GameObject menuParticlesObject;
	
	[Header("UI Animators")]
	public Animator animatorScore;
	public Animator animatorEgoText;
	public Animator animatorMission;
	public Animator animatorTransitionEffect;
	public Animator animatorLogo;
	public Animator animatorMenu;
	
	/// <summary>
	/// UpdateUI loops over indices 0 to 5 of all three arrays, so each needs at least six entries.
	/// </summary>
	public Animator[] customizeAnimatorColors;
	public Animator[] customizeAnimatorTails;
	public Animator[] customizeAnimatorEars;
	
	/// <summary>
	/// Its width is scaled by UpdatePowerUpTimerRect to show the remaining power-up time.
	/// </summary>
	public RectTransform powerUpTimerRect;

	private void Awake()
    {
		// Assigned in Awake rather than Start so other scripts' Start methods can already use
		// Instance.
		Instance = this;
	}
	
	private void Start()
	{
		// Syncs every panel and label with the starting GameStatus once the scene begins.
		UpdateUI();
	}

	private void Update()
    {
		// Unity reports the Android back key as Escape, so this one check covers both.
		if (Input.GetKeyDown(KeyCode.Escape))
        {
			BackButton();
		}
	}
	
	public void BackButton()
	{
		// STATS and CONTINUE have no case, so a back press in those states does nothing.
		switch(GameController.Instance.GameStatus)
		{
			case GameStatus.MENU:
				ShowQuitScene(); 
				break;
			case GameStatus.INTRO:
				OnClickSkipIntroAndPlay();
				break;
			case GameStatus.GAME:
				// During the tutorial, back leaves straight for the menu instead of pausing. It
				// sets the music source index to 0 without saving the in-game one.
				if(!GameController.Instance.IsTutorial) OnClickPause();
				else
				{
					GameController.Instance.GameStatus = GameStatus.MENU;
					MusicController.Instance.IndexPlaySource = 0;
					UpdateUI();
				}
				break;
			case GameStatus.PAUSE:
				// Restores the in-game music source that OnClickPause saved before returning to
				// the previous status.
				MusicController.Instance.LoadIngameIndexPlaySource();
				OnClickBack();
				break;
			case GameStatus.SETTINGS:
				OnClickBack();
				break;
			case GameStatus.QUIT:
				OnClickBack();
				break;
			case GameStatus.CUSTOMIZE:
				OnClickBack();
				break;
			case GameStatus.REWARD:
				// Backing out of the reward screen skips the wheel and starts play without
				// bonuses.
				OnClickPlayNoRewards();
				break;
		}
	}
	
	public void UpdateUI()
    {
        // The bonus label is cleared each time the reward screen is shown, so an earlier spin's
        // result does not linger.
        if(GameController.Instance.GameStatus == GameStatus.REWARD)
        {
            UpdateRewardBonusText(0);
        }

        // Menu particles are hidden only during intro, gameplay and the continue offer; every
        // other status shows them.
        if(GameController.Instance.GameStatus == GameStatus.INTRO || GameController.Instance.GameStatus == GameStatus.GAME || GameController.Instance.GameStatus == GameStatus.CONTINUE)
        {
			menuParticlesObject.SetActive(false);
        }
		else
		{	
			menuParticlesObject.SetActive(true);
		}
    
             
		// Each panel is active only when the status equals its own value, so exactly one of these
		// ten is visible for any listed status.
		menuUI.SetActive(GameController.Instance.GameStatus == GameStatus.MENU ? true : false);
		introUI.SetActive(GameController.Instance.GameStatus == GameStatus.INTRO ? true : false);
		gameUI.SetActive(GameController.Instance.GameStatus == GameStatus.GAME ? true : false);
		continueUI.SetActive(GameController.Instance.GameStatus == GameStatus.CONTINUE ? true : false);
		statsUI.SetActive(GameController.Instance.GameStatus == GameStatus.STATS ? true : false);
		pauseUI.SetActive(GameController.Instance.GameStatus == GameStatus.PAUSE ? true : false);	
		settingsUI.SetActive(GameController.Instance.GameStatus == GameStatus.SETTINGS ? true : false);
		quitUI.SetActive(GameController.Instance.GameStatus == GameStatus.QUIT ? true : false);
		customizeUI.SetActive(GameController.Instance.GameStatus == GameStatus.CUSTOMIZE ? true : false);
        rewardUI.SetActive(GameController.Instance.GameStatus == GameStatus.REWARD ? true : false);
		
        // Sound, music, tutorial and language labels are redrawn from preferences here, so a
        // language switch also updates them.
        CheckSound();
		CheckMusic();
        CheckTutorial();
        CheckLanguage();
        
		ShowMissions();
		// The skip-intro button is always hidden on a refresh; a caller must show it again with
		// ShowSkipIntroButton(true).
		ShowSkipIntroButton(false);
		UpdateBestScoreText();
		UpdateGamesPlayedText();
		UpdatePassiveTexts();
		UpdateTutorialInGameTexts();
		
        // Per-screen setup: the menu replays its entry animations, the continue screen loads the
        // healer's assets, and customize loads its assets and highlights the stored choices.
        if(GameController.Instance.GameStatus == GameStatus.MENU)
        {
			UpdateAnimatorsMenuUI();
        }
		else if(GameController.Instance.GameStatus == GameStatus.CONTINUE)
        {
			HealerBullBunnyController.Instance.LoadAssets();
        }
		else if(GameController.Instance.GameStatus == GameStatus.CUSTOMIZE)
        {
			CustomizeBunnyController.Instance.LoadAssets();
			// The count of 6 is fixed here, unlike the click handlers, which loop over each
			// array's length.
			for(int i = 0; i < 6; i++)
			{
				customizeAnimatorColors[i].SetBool("isSelected", i == GamePreferences.Instance.BunnyColor ? true : false);
				customizeAnimatorEars[i].SetBool("isSelected", i == GamePreferences.Instance.BunnyEar ? true : false);
				customizeAnimatorTails[i].SetBool("isSelected", i == GamePreferences.Instance.BunnyTail ? true : false);
			}
        }
	}
	
	public void UpdateScore()
    {
		foreach(Text text in scoreTexts)
        {
			// Only the score animator is null-checked, so score texts can exist on panels without
			// that animator.
			if(animatorScore != null)
            {
				animatorScore.Rebind();
        		animatorScore.SetTrigger("ScoreUp");
			}
			// Concatenating with an empty string turns the integer into text, for example 42
			// becomes "42".
			text.text = string.Empty + GameController.Instance.Score;
		}
	}

	public void UpdateEgoText()
    {
		egoText.text = string.Empty + EgoController.Instance.GetEgoText();
		// Rebind resets the animator so Play starts the clip from its beginning even if it was
		// already playing.
		animatorEgoText.Rebind();
        animatorEgoText.Play("Play");
	}
	
	public void UpdateMissionText(string text, bool animationType)
    {
		missionText.text = text;
		animatorMission.Rebind();
        // false plays the "isShow" trigger for a new mission; true plays "isDone" for a finished
        // one.
        animatorMission.SetTrigger(!animationType ? "isShow" : "isDone");
	}
	
	public void UpdateTransitionEffect(bool type)
    {
		animatorTransitionEffect.Rebind();
        // true plays TransitionIn with the SceneIn sound; false plays TransitionOut with SceneOut.
        animatorTransitionEffect.Play(!type ? "TransitionOut" : "TransitionIn");
        SoundController.Instance.PlaySceneSound(!type ? SoundController.SceneSounds.SceneOut : SoundController.SceneSounds.SceneIn);
	}
	
	public void UpdateAnimatorsMenuUI()
    {
		animatorMenu.Rebind();
		animatorLogo.Rebind();
		animatorLogo.SetBool("isShow", true);
		animatorMenu.SetBool("isShow", true);
	}
	
	public void UpdateContinueTimerText(string text)
    {
		continueTimerText.text = text;
	}
	
	public void UpdateBestScoreText()
    {
		for(int i = 0; i < bestScoreTexts.Length; i++)
        {
			// The localized prefix is joined directly to the number, so any spacing must come from
			// the language string.
			bestScoreTexts[i].text = LanguageController.Instance.GetLanguageString("ui_best_score") + GamePreferences.Instance.BestScore;
		}
	}
	
	public void UpdateGamesPlayedText()
    {
		for(int i = 0; i < gamesPlayedTexts.Length; i++)
        {
			gamesPlayedTexts[i].text = LanguageController.Instance.GetLanguageString("ui_games_played") + GamePreferences.Instance.GamesPlayed;
		}
	}
	
	public void UpdateGPSStatusText(string text)
	{
		for(int i = 0; i < GPSStatusText.Length; i++)
		{
			GPSStatusText[i].text = text;
		}
    }
	
	/// <summary>
	/// Rewrites every fixed label from the current language table; UpdateUI calls it, so switching
	/// language relabels all panels.
	/// </summary>
	public void UpdatePassiveTexts()
    {
		menuPlayGameText.text 			 = LanguageController.Instance.GetLanguageString("ui_menu_play_game");
		introSkipText.text 			 	 = LanguageController.Instance.GetLanguageString("ui_intro_skip");
		pauseText.text 					 = LanguageController.Instance.GetLanguageString("ui_pause");
		pauseHighscoreText.text 		 = LanguageController.Instance.GetLanguageString("ui_pause_highscore");
		pauseAchievementsText.text 		 = LanguageController.Instance.GetLanguageString("ui_pause_achievements");
		pauseCustomizeText.text			 = LanguageController.Instance.GetLanguageString("ui_pause_customize");
		pauseGoToMenuText.text			 = LanguageController.Instance.GetLanguageString("ui_pause_go_to_menu");
		pauseRestartText.text			 = LanguageController.Instance.GetLanguageString("ui_pause_restart");
		pauseResumeText.text			 = LanguageController.Instance.GetLanguageString("ui_pause_resume");
		continueText.text				 = LanguageController.Instance.GetLanguageString("ui_continue");
		continueNoThanksText.text		 = LanguageController.Instance.GetLanguageString("ui_continue_no_thanks");
        rewardBonusContinueText.text     = LanguageController.Instance.GetLanguageString("ui_reward_bonus_continue");
        
		statsScoreText.text 			 = LanguageController.Instance.GetLanguageString("ui_stats_score");
		statsShareScoreText.text		 = LanguageController.Instance.GetLanguageString("ui_stats_share_score");
		statsInviteFriendText.text		 = LanguageController.Instance.GetLanguageString("ui_stats_invite_friend");
		statsRestartText.text			 = LanguageController.Instance.GetLanguageString("ui_stats_restart");
		statsGoToMenuText.text			 = LanguageController.Instance.GetLanguageString("ui_stats_go_to_menu");
		settingsText.text 				 = LanguageController.Instance.GetLanguageString("ui_settings");
		settingsShareGameText.text 		 = LanguageController.Instance.GetLanguageString("ui_settings_share_game");
		settingsPlayMoreText.text 		 = LanguageController.Instance.GetLanguageString("ui_settings_play_more");
		quitCrossPromoText.text 	     = LanguageController.Instance.GetLanguageString("ui_quit_crosspromo");
		quitText.text 	 				 = LanguageController.Instance.GetLanguageString("ui_quit_message");
		quitRateText.text 				 = LanguageController.Instance.GetLanguageString("ui_quit_rate");
		quitQuitText.text 				 = LanguageController.Instance.GetLanguageString("ui_quit_quit");
		customizeEarsText.text 			 = LanguageController.Instance.GetLanguageString("ui_customize_ears");
		customizeTailText.text 			 = LanguageController.Instance.GetLanguageString("ui_customize_tail");
		customizeColorText.text 		 = LanguageController.Instance.GetLanguageString("ui_customize_color");
        
        rewardText.text                  = LanguageController.Instance.GetLanguageString("ui_reward");
        rewardMotivationText.text        = LanguageController.Instance.GetLanguageString("ui_reward_motivation");
        rewardSpinText.text              = LanguageController.Instance.GetLanguageString("ui_reward_spin");
        rewardNoThanksText.text          = LanguageController.Instance.GetLanguageString("ui_reward_no_thanks");
    }
    
    /// <summary>
    /// 1 shows the roses bonus text, 2 the carrots bonus text, and any other value clears the
    /// label.
    /// </summary>
    public void UpdateRewardBonusText(int type)
    {
        if(type == 1) //Roses
        {
            rewardBonusText.text         = LanguageController.Instance.GetLanguageString("ui_reward_bonus_roses");
        }
        else if(type == 2) //Carrots
        {
            rewardBonusText.text         = LanguageController.Instance.GetLanguageString("ui_reward_bonus_carrots");
        }
        else
        {
            rewardBonusText.text         = string.Empty;
        }
    }
    
    /// <summary>
    /// Hides or shows the spin label's object and the no-thanks button together.
    /// </summary>
    public void UpdateRewardButtonsVisibility(bool active)
    {
        rewardSpinText.gameObject.SetActive(active);
        rewardNoThanksButton.SetActive(active);
    }
	
	public void UpdateTutorialInGameTexts()
    {
		// The key is built from the step number, for example step 3 reads "tutorial_text_3";
		// outside the tutorial the label is blank.
		tutorialInGameText.text = GameController.Instance.IsTutorial ? LanguageController.Instance.GetLanguageString("tutorial_text_" + GameController.Instance.TutorialStep) : string.Empty;
	}
	
	public void UpdateScoreRoseObject(bool active)
    {
		scoreRoseObject.SetActive(active);
	}
	
	public void UpdatePauseButton(bool active)
	{
        pauseButton.SetActive(active);
	}
	
	public void UpdatePowerUpButton(bool active, int type)
	{
        powerUpButton.SetActive(active);
		// The sprite is changed only when showing, and type indexes powerUpSprites directly from
		// zero.
		if(active) powerUpButton.GetComponent<Image>().sprite = powerUpSprites[type];
	}
	
	public void UpdatePowerUpStackButtons(bool active, List<int> powerups)
	{
		// Every slot is hidden first, so slots used by a longer earlier list do not stay visible.
		for(int i = 0; i < powerUpStackButtons.Length; i++)
		{
			powerUpStackButtons[i].SetActive(false);
		}
			
		if(active && powerups.Count > 0)
		{
			for(int i = 0; i < powerups.Count; i++)
			{
				// Entries beyond the available buttons are dropped; with 5 power-ups and 3 buttons
				// only the first 3 appear.
				if(i < powerUpStackButtons.Length)
				{
					// Stack values start at 1, so value 1 uses sprite 0 and value 3 uses sprite 2.
					powerUpStackButtons[i].GetComponent<Image>().sprite = powerUpStackSprites[powerups[i] - 1];
					powerUpStackButtons[i].SetActive(true);
				}
			}
		}
	}
    
    public void UpdatePowerUpTimerRect(bool active, float timeLeft, int maxTime)
    {
        powerUpTimerRect.gameObject.SetActive(active);
        // Width is the remaining fraction times WIDTH; timeLeft is a float, so 2.5 of 5 gives half
        // of WIDTH rather than integer division.
        if(active) powerUpTimerRect.sizeDelta = new Vector2((timeLeft / maxTime) * PowerUpTimerController.WIDTH, PowerUpTimerController.HEIGHT);
    }
	
    
	public void OnClickAchievements()
    {
        SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
        PlayServicesController.Instance.OnClickShowAchievements();
    }
	
	/// <summary>
	/// Returns to the status saved by whichever handler opened the current screen.
	/// </summary>
	public void OnClickBack()
    {
		SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
		// Leaving pause restores the in-game music source saved by OnClickPause.
		if(GameController.Instance.GameStatus == GameStatus.PAUSE) MusicController.Instance.LoadIngameIndexPlaySource();
		// The previous status must be read before RemovePreviousGameStatus is called.
		GameController.Instance.GameStatus = GameController.Instance.PreviousGameStatus;
		GameController.Instance.RemovePreviousGameStatus();
		UpdateUI();
    }
	
	public void OnClickBrand()
    {
		Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
	}
	
	public void OnClickBrandMedia(int media)
    {
		// 0, 1 and 2 open the three linked social pages; any other value does nothing.
		switch(media)
        {
			case 0:
				Application.OpenURL("https://www.facebook.com/ValtaniaGames/");
				break;
			case 1:
				Application.OpenURL("https://twitter.com/ValtaniaGames");
				break;
			case 2:
				Application.OpenURL("https://www.instagram.com/valtania.games/");
				break;
		}
	}
	
	public void OnClickCustomize()
    {
		SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
		// The current status is saved first so OnClickBack can return here.
		GameController.Instance.PreviousGameStatus = GameController.Instance.GameStatus;
		GameController.Instance.GameStatus = GameStatus.CUSTOMIZE;
		UpdateUI();
	}
	
	public void OnClickGameCrossPromotion()
	{
		// Case numbers follow the order of crossPromoNames in ShowQuitScene and of
		// crossGameSprites; reordering one list needs the same change in the other two.
		switch(crossGameIndex)
		{
			case 0:
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.vegetables.sharks.android");
				break;
			case 1:
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.valtania.hangmansnake");
				break;
			case 2:
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.valtania.dolphincircle");
				break;
			case 3:
				Application.OpenURL("https://play.google.com/store/apps/details?id=tappy.brain.party.android");
				break;
			case 4:
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.valtania.halloweenchallenge");
				break;
			case 5:
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.valtania.transition");
				break;
			case 6:
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.valtania.rainbowanimals");
				break;
			case 7:
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.valtania.kingarthur");
				break;
			case 8:
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.valtania.santaonfire");
				break;
			case 9:
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.valtania.trumpspaceinvaders");
				break;
			case 10:
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.valtania.slovakiaup");
				break;
		}
	}
	
	public void OnClickHighscore()
    {
		SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
		PlayServicesController.Instance.OnClickShowHighscore();
	}
	
	public void OnClickMenu()
    {
		SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
		// PreviousGameStatus is not touched, so a later Back from the menu does not go through
		// this path.
		GameController.Instance.GameStatus = GameStatus.MENU;
		UpdateUI();
	}
	
	public void OnClickPause()
    {
		SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
		// The status to resume is saved, then the in-game music source is stored before switching
		// to source 0 for the pause screen.
		GameController.Instance.PreviousGameStatus = GameController.Instance.GameStatus;
		GameController.Instance.GameStatus = GameStatus.PAUSE;
		MusicController.Instance.SaveIngameIndexPlaySource();
		MusicController.Instance.IndexPlaySource = 0;
		UpdateUI();
	}
	
	public void OnClickPlay()
    {
		// The reward wheel is offered only when a rewarded video is ready and the tutorial is off;
		// otherwise play starts directly.
		if(AdsVideoController.Instance.IsRewardedVideoReady() && !GameController.Instance.IsTutorial)
        {
			SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
			RewardWheelController.Instance.Init();
			GameController.Instance.GameStatus = GameStatus.REWARD;
			// Sets the music source index to -1 while the reward wheel is shown.
			MusicController.Instance.IndexPlaySource = -1;
			UpdateUI();
		}
		else
		{
			OnClickPlayNoRewards();
		}
	}
    
    public void OnClickPlayNoRewards()
	{
        // The first play runs the intro, and later plays start the game directly; both paths clear
        // the double roses and carrots flags first.
        if(!GameController.Instance.IntroPlayed)
        {
			MusicController.Instance.IndexPlaySource = -1;
			GameController.Instance.IsDoubleRoses = false;
			GameController.Instance.IsDoubleCarrots = false;
			GameController.Instance.InitIntro();
		}
		else
		{
			GameController.Instance.IsDoubleRoses = false;
			GameController.Instance.IsDoubleCarrots = false;
			GameController.Instance.InitGame();
		}
    }
	
	public void ShowMissions()
	{
		missionsUI.SetActive(true);
	}
	
	public void ShowQuitScene()
    {
		// The order of this array must match crossGameSprites and the cases in
		// OnClickGameCrossPromotion.
		string[] crossPromoNames = new string[] {"VEGETABLES SHARKS", "HANGMAN SNAKE", "DOLPHIN CIRCLE", "TAPPY BRAIN PARTY", "HALLOWEEN CHALLENGE", "TRANSITION", "RAINBOW ANIMALS", "KING ARTHUR: MAGIC SWORD", "SANTA ON FIRE", "TRUMP SPACE INVADERS", "SLOVAKIA UP"};
		// Unity's integer Random.Range excludes the upper bound, so the index runs from 0 to 10
		// for these 11 names.
		crossGameIndex = Random.Range(0, crossPromoNames.Length);
		crossGameText.text = crossPromoNames[crossGameIndex];
		crossGameImage.sprite = crossGameSprites[crossGameIndex];
		
		// Saves the status so backing out of the quit panel returns to it.
		GameController.Instance.PreviousGameStatus = GameController.Instance.GameStatus;
		GameController.Instance.GameStatus = GameStatus.QUIT;
        UpdateUI();
	}
	
	public void OnClickQuitGame()
    {
		// The login status is saved and PlayerPrefs flushed before quitting, so pending
		// preferences are written to disk.
		PlayServicesController.Instance.SaveGPServicesLogInStatus();
		PlayerPrefs.Save();
		Application.Quit();
	}
	
	public void OnClickRate()
    {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.valtania.olebunny");
	}
	
	public void OnClickRemoveAds()
	{
		// NoAds is set only when the purchase callback reports payment.
		Store.Purchases.Buy("noads", (bool paid) => { if(paid) GamePreferences.Instance.NoAds = 1; });
	}
	
	public void OnClickRestart()
    {
		// Restart uses the same route as Play, including the possible reward wheel.
		OnClickPlay();
	}
	
	public void OnClickSkipIntroAndPlay()
    {
		// Starts the game directly; the double roses and carrots flags are not reset on this path.
		GameController.Instance.InitGame();
	}
    
    public void OnClickRewardStart()
    {
		RewardWheelController.Instance.SpinWhell();
	}
    
    public void OnClickRewardContinue()
    {
        SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
        // IsAd is set before the rewarded video is shown.
        GameController.Instance.IsAd = true;
        AdsVideoController.Instance.ShowRewardedVideo(false, 0);
	}
	
	public void OnClickSettings()
    {
		SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
		GameController.Instance.PreviousGameStatus = GameController.Instance.GameStatus;
		GameController.Instance.GameStatus = GameStatus.SETTINGS;
		UpdateUI();
	}
	
	public void OnClickShareGame(int media)
    {
		// 0 and 1 pick the two share targets; other values do nothing.
		switch(media)
        {
			case 0:
				FacebookController.Instance.ShareGame();
				break;
			case 1:
				TwitterController.Instance.ShareGame();
				break;
		}
	}
	
	public void OnClickShareScore()
    {
		TwitterController.Instance.ShareScore();
	}
	
	public void OnClickInviteFriend()
    {
		FirebaseInviteController.Instance.SendInvite();
	}
	
	public void OnClickSkipReward()
    {
		SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
		GameController.Instance.GoToStats();
	}
	
	public void OnClickSound()
	{
		// Only the values 0 and 1 are toggled; any other stored value leaves sound unchanged. The
		// click sound is played only on the branch that turns sound on.
		if(GamePreferences.Instance.Sound == 0)
		{
			SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
			soundText.text = LanguageController.Instance.GetLanguageString("ui_sound_on");
			soundImage.sprite = soundSprites[1];
			GamePreferences.Instance.Sound = 1;
		}
		else if(GamePreferences.Instance.Sound == 1)
		{
			soundText.text = LanguageController.Instance.GetLanguageString("ui_sound_off");
			soundImage.sprite = soundSprites[0];
			GamePreferences.Instance.Sound = 0;
		}
	}
	
	public void OnClickMusic()
	{
		SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
		if(GamePreferences.Instance.Music == 0)
		{
			musicText.text = LanguageController.Instance.GetLanguageString("ui_music_on");
			musicImage.sprite = musicSprites[1];
			GamePreferences.Instance.Music = 1;
		}
		else if(GamePreferences.Instance.Music == 1)
		{
			musicText.text = LanguageController.Instance.GetLanguageString("ui_music_off");
			musicImage.sprite = musicSprites[0];
			GamePreferences.Instance.Music = 0;
		}
	}

	public void OnClickTutorial()
	{
		SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
		if(GamePreferences.Instance.Tutorial == 0)
		{
			tutorialText.text = LanguageController.Instance.GetLanguageString("ui_tutorial_on");
			tutorialImage.sprite = tutorialSprites[1];
			GamePreferences.Instance.Tutorial = 1;
		}
		else if(GamePreferences.Instance.Tutorial == 1)
		{
			tutorialText.text = LanguageController.Instance.GetLanguageString("ui_tutorial_off");
			tutorialImage.sprite = tutorialSprites[0];
			GamePreferences.Instance.Tutorial = 0;
		}
	}
	
	public void OnClickLanguage()
	{
		SoundController.Instance.PlayMenuSound(SoundController.MenuSounds.Button);
		// The index wraps at the language count; with 3 languages, index 2 becomes 3, which is
		// reset to 0.
		GamePreferences.Instance.Language++;
		if(GamePreferences.Instance.Language >= LanguageController.Instance.NumberOfLanguages())
        {
			GamePreferences.Instance.Language = 0;
		}
		// The language is switched before reading labels and calling UpdateUI, so every refreshed
		// text uses the new table.
		LanguageController.Instance.SwitchLanguage(GamePreferences.Instance.Language);
		languageText.text = LanguageController.Instance.GetLanguageString("ui_language");
		UpdateUI();
	}
	
	public void OnClickBunnyColorButton(int index)
	{
		// Highlights only the chosen button, stores the choice, and applies it to the customize
		// preview, the in-game bunny and the healer.
		for(int i = 0; i < customizeAnimatorColors.Length; i++)
        {
			customizeAnimatorColors[i].SetBool("isSelected", i == index ? true : false);
		}
		GamePreferences.Instance.BunnyColor = index;
		CustomizeBunnyController.Instance.ChangeBunnyColor(index, true);
		BunnyController.Instance.ChangeBunnyColor(index);
        HealerBullBunnyController.Instance.ChangeBunnyColor(index);
	}
	
	public void OnClickBunnyTailButton(int index)
	{
		// Tails are stored and applied to the preview and the in-game bunny only.
		for(int i = 0; i < customizeAnimatorTails.Length; i++)
        {
			customizeAnimatorTails[i].SetBool("isSelected", i == index ? true : false);
		}
		GamePreferences.Instance.BunnyTail = index;
		CustomizeBunnyController.Instance.ChangeBunnyTail(index, true);
		BunnyController.Instance.ChangeBunnyTail(index);
	}
	
	public void OnClickBunnyEarButton(int index)
	{
		// Ears are stored and applied to the preview, the in-game bunny and the healer.
		for(int i = 0; i < customizeAnimatorEars.Length; i++)
        {
			customizeAnimatorEars[i].SetBool("isSelected", i == index ? true : false);
		}
		GamePreferences.Instance.BunnyEar = index;
		CustomizeBunnyController.Instance.ChangeBunnyEar(index, true);
		BunnyController.Instance.ChangeBunnyEar(index);
        HealerBullBunnyController.Instance.ChangeBunnyEars(index);
	}
	
	public void CheckSound()
	{
		// Mirrors the stored setting in the label and sprite without changing it; values other
		// than 0 and 1 leave the display as it was.
		if(GamePreferences.Instance.Sound == 0)
		{
			soundText.text = LanguageController.Instance.GetLanguageString("ui_sound_off");
			soundImage.sprite = soundSprites[0];
		}
		else if(GamePreferences.Instance.Sound == 1)
		{
			soundText.text = LanguageController.Instance.GetLanguageString("ui_sound_on");
			soundImage.sprite = soundSprites[1];
		}
	}
	
	public void CheckMusic()
	{
		if(GamePreferences.Instance.Music == 0)
		{
			musicText.text = LanguageController.Instance.GetLanguageString("ui_music_off");
			musicImage.sprite = musicSprites[0];
		}
		else if(GamePreferences.Instance.Music == 1)
		{
			musicText.text = LanguageController.Instance.GetLanguageString("ui_music_on");
			musicImage.sprite = musicSprites[1];
		}
	}

	public void CheckTutorial()
	{
		if(GamePreferences.Instance.Tutorial == 0)
		{
			tutorialText.text = LanguageController.Instance.GetLanguageString("ui_tutorial_off");
			tutorialImage.sprite = tutorialSprites[0];
		}
		else if(GamePreferences.Instance.Tutorial == 1)
		{
			tutorialText.text = LanguageController.Instance.GetLanguageString("ui_tutorial_on");
			tutorialImage.sprite = tutorialSprites[1];
		}
	}
	
	public void CheckLanguage()
	{
		languageText.text = LanguageController.Instance.GetLanguageString("ui_language");
	}
	
	public void ShowDistanceWarning(bool show)
	{
		distanceWarning.SetActive(show);
	}
	
	public void ShowSkipIntroButton(bool show)
	{
		// The skip button appears only when requested and once the first game is over.
		if(show && GamePreferences.Instance.FirstGame == GameConstants.FIRST_GAME_OFF)
			skipIntroButton.SetActive(true);
		else
			skipIntroButton.SetActive(false);
	}
	
	public void BunnyGameButton()
	{
		BunnyController.Instance.ChangeDirection();
	}
	
	public void BunnyGamePowerUpButton()
	{
		BunnyController.Instance.ActivatePowerUp();
	}
	
	public bool IsFinishedTransitionEffect()
    {
		// normalizedTime counts full passes of the clip, so a value above 1 on layer 0 with no
		// transition under way means the effect has played through at least once.
		return animatorTransitionEffect.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !animatorTransitionEffect.IsInTransition(0) ? true : false;
	}
}
