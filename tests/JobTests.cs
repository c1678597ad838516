/*
 * Plays the game end to end, the way a player would. Each test opens a fresh Launch and sends
 * command lines: taps named after UIController methods, Escape keys, and waits in seconds. It then
 * checks either the text that Show prints or the singletons' state. Game time passes only through
 * "wait" and "key", so a check made right after a tap sees the state the tapped method left.
 * Launch's Play, Ahead and Die skip the setup, put pieces in the bunny's way and end a run. Tests
 * that open a second Launch with keepPreferences check what the first one saved in the preferences
 * file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each thing the game does, through the start as a player drives it
public class JobTests
{
    [Fact]
    public void LaunchShowsTheMenuInTheSystemLanguageWithDefaultPreferences()
    {
        // LANG decides the language on a new launch. Language 8 matches the index of "de" in
        // RuleTests' list of languages.
        using var game = new Launch(lang: "de_DE.UTF-8");
        string screen = game.Show();

        Assert.Contains("status MENU", screen);
        // A Text appears in Show only when it is active and not empty, so each of these checks
        // also proves the text is visible.
        Assert.Contains("text menuPlayGameText = SPIELEN", screen);
        Assert.Contains("text bestScoreTexts[0] = BESTER PUNKTESTAND: 0", screen);
        Assert.Contains("text gamesPlayedTexts[0] = GESPIELTE RUNDEN: 0", screen);
        Assert.Contains("music menu", screen);
        // The tuple checks Sound, Music, Tutorial and Language in one assertion: the first three
        // are on for a fresh preferences file.
        Assert.Equal((1, 1, 1, 8), (GamePreferences.Instance.Sound, GamePreferences.Instance.Music, GamePreferences.Instance.Tutorial, GamePreferences.Instance.Language));
    }

    [Fact]
    public void FirstGameRunsTheIntroThenStarts()
    {
        using var game = new Launch();
        // OnClickPlay opens the reward screen, and OnClickPlayNoRewards skips the wheel. With the
        // tutorial on by default, the game then enters the intro.
        game.Run("tap OnClickPlay", "tap OnClickPlayNoRewards");
        Assert.Contains("status INTRO", game.Show());

        // These are the intro's animator states, in the order each must first appear.
        string[] states = { "Intro_Hole_Jump", "Intro_Bunny_Blink", "Intro_Bunny_Ou", "Intro_Bunny_Go", "Intro_Bunny_Happy", "Intro_Bunny_Happy_Blink", "Intro_Bunny_What", "Intro_Bunny_Run" };
        Animator intro = IntroBunnyController.Instance.spriterBunny.GetComponent<Animator>();
        var seen = new List<string>();
        bool bullShown = false;
        // The loop runs at most 300 samples of 0.1 s, about 30 s of game time, and stops as soon
        // as the status leaves INTRO. Each state is recorded only the first time it is current at
        // a sample.
        for (int i = 0; i < 300 && GameController.Instance.GameStatus == GameStatus.INTRO; i++)
        {
            game.Run("wait 0.1");
            seen.AddRange(states.Where(s => intro.GetCurrentAnimatorStateInfo(0).IsName(s) && !seen.Contains(s)));
            // A bull only counts if it is seen while the intro is still running.
            bullShown |= GameController.Instance.GameStatus == GameStatus.INTRO && GameController.Instance.Bulls[0].activeInHierarchy;
        }

        // Comparing the whole sequences checks that all eight states appeared and that they came
        // in this order.
        Assert.Equal(states, seen);
        Assert.True(bullShown);
        Assert.Contains("status GAME", game.Show());
        Assert.False(IntroBunnyController.Instance.bunny.activeInHierarchy);
    }

    [Fact]
    public void TapsTurnTheBunnyTheCameraFollowsAndANearBullShakesTheGround()
    {
        using var game = new Launch();
        // Play turns the tutorial off and skips the intro with Escape, so the run starts with the
        // bunny in Direction 0.
        game.Play();
        game.Run("tap BunnyGameButton", "wait 1");

        Vector3 bunny = BunnyController.Instance.transform.position;
        // One tap turns from Direction 0 to 1, which Launch.Ahead maps to Vector2.right. An x near
        // 3 after one second matches the 1.5 units per half second that RuleTests measures.
        Assert.Equal(1, BunnyController.Instance.Direction);
        Assert.InRange(bunny.x, 2.9f, 3.1f);
        // The camera's x must equal the bunny's x to three decimal places.
        Assert.Equal(bunny.x, Camera.main.transform.position.x, 3);

        game.Run("wait 10");
        bunny = BunnyController.Instance.transform.position;
        Transform environment = EnvironmentController.Instance.transform;
        // After ten more seconds of running, every environment child must still lie within 30
        // units of the bunny on x.
        Assert.All(Enumerable.Range(0, environment.childCount), i => Assert.InRange(environment.GetChild(i).position.x - bunny.x, -30, 30));

        // A bull 5 units ahead is near enough to shake the camera and switch the music to source
        // index 2.
        Launch.Ahead(GameController.Instance.Bulls[0], 5);
        game.Run("wait 0.1");
        Assert.True(CameraController.Instance.IsShake());
        Assert.Equal(2, MusicController.Instance.IndexPlaySource);

        // Four taps turn the bunny a full circle, since each tap adds one direction modulo 4. The
        // "Ole" clip must then be the bunny source's last sound.
        game.Run("tap BunnyGameButton", "tap BunnyGameButton", "tap BunnyGameButton", "tap BunnyGameButton");
        Assert.Equal("Ole", SoundController.Instance.bunnyAudioSource.lastPlayed.name);
    }

    [Fact]
    public void RoseScoresMovesAwayAndBringsABullWhileTheCompassPointsAtIt()
    {
        using var game = new Launch();
        game.Play();
        GameObject rose = RoseController.Instance.gameObject;
        Transform compass = GameObject.FindGameObjectsWithTag("Compass")[0].transform;
        game.Run("wait 0.1");
        Vector3 toRose = rose.transform.position - compass.position;
        // The expected angle is the direction to the rose in degrees, minus the compass sprite's
        // offset. Adding 720 and then taking % 360 brings it into 0 to 360, the range of
        // eulerAngles.z: -100 becomes 620 % 360 = 260.
        float pointing = Mathf.Atan2(toRose.y, toRose.x) * Mathf.Rad2Deg - GameConstants.COMPASS_SPRITE_ROTATION_OFFSET;
        Assert.Equal((pointing + 720) % 360, compass.rotation.eulerAngles.z, 0);

        // With the rose 2 units ahead, one second of running at about 3 units a second carries the
        // bunny through it.
        Launch.Ahead(rose, 2);
        string screen = game.Run("wait 1", "show");

        Assert.Contains("score 1", screen);
        Assert.Contains("text scoreTexts[0] = 1", screen);
        Assert.Matches("text egoText = .+", screen);
        // After scoring, the rose is placed more than 8 units from the bunny and a second bull
        // becomes active.
        Assert.True((rose.transform.position - BunnyController.Instance.transform.position).magnitude > 8);
        Assert.Equal(2, GameController.Instance.Bulls.Count(b => b.activeInHierarchy));
    }

    [Fact]
    public void CarrotsGivePowerUpsThatStackAndWearOff()
    {
        using var game = new Launch();
        game.Play();
        UIController ui = UIController.Instance;

        // Each carrot is 1 unit ahead, and half a second covers about 1.5 units, so each carrot is
        // collected before the next is placed.
        Launch.Ahead(GameController.Instance.Carrots[0], 1);
        game.Run("wait 0.5");
        Launch.Ahead(GameController.Instance.Carrots[1], 1);
        game.Run("wait 0.5");
        // powerUpSprites[0] is the button's empty look, as Launch.PowerUp shows. After two carrots
        // the button holds one power-up and the stack holds the other.
        Assert.NotEqual(ui.powerUpSprites[0], ui.powerUpButton.GetComponent<Image>().sprite);
        Assert.True(ui.powerUpStackButtons[0].activeInHierarchy);

        // Using the power-up switches to a power-up music source and shows the timer bar, whose
        // width after one second lies between 160 and 175. The stacked power-up also leaves the
        // stack.
        game.Run("tap BunnyGamePowerUpButton", "wait 1");
        Assert.InRange(MusicController.Instance.IndexPlaySource, 3, 5);
        Assert.True(ui.powerUpTimerRect.gameObject.activeInHierarchy);
        Assert.InRange(ui.powerUpTimerRect.sizeDelta.x, 160, 175);
        Assert.False(ui.powerUpStackButtons[0].activeInHierarchy);

        // 6.2 more seconds, 7.2 s in all, is enough for the power-up to wear off, the timer bar to
        // hide and the run music to return.
        game.Run("wait 6.2");
        Assert.InRange(MusicController.Instance.IndexPlaySource, 1, 2);
        Assert.False(ui.powerUpTimerRect.gameObject.activeInHierarchy);
    }

    [Fact]
    public void BullsRunAtTheBunnyAndOneThatTouchesItEndsTheGame()
    {
        using var game = new Launch();
        game.Play();
        GameObject bull = GameController.Instance.Bulls[0];
        Vector3 before = bull.transform.position;
        Vector3 toBunny = BunnyController.Instance.transform.position - before;
        game.Run("wait 0.5");
        Vector3 moved = bull.transform.position - before;
        // A positive dot product shows the bull moved toward the bunny's first position. The
        // vector to the bunny is not normalised, so the bound of 1 also grows with the distance.
        Assert.True(moved.x * toBunny.x + moved.y * toBunny.y > 1);

        // A bull 1 unit ahead touches the bunny within half a second. The game is over only after
        // three more seconds.
        Launch.Ahead(bull, 1);
        game.Run("wait 0.5");
        Assert.True(BunnyController.Instance.IsDead);
        Assert.Equal("HitBunny", SoundController.Instance.bullAudioSource.lastPlayed.name);
        game.Run("wait 3");
        Assert.True(GameController.Instance.GameOver);
    }

    [Fact]
    public void GameOverOffersOneContinueThenTheStats()
    {
        using var game = new Launch();
        game.Play();
        // A score of 1 before dying makes the later stats screen a new record over the best of 0.
        Launch.Ahead(RoseController.Instance.gameObject, 1);
        game.Run("wait 0.5");
        game.Die();
        Assert.Contains("status CONTINUE", game.Show());
        // The continue countdown shows a single digit from 0 to 4.
        Assert.Matches("text continueTimerText = [0-4]", game.Show());

        // Watching the rewarded ad revives the bunny and returns the game to GAME.
        Assert.Contains("ad rewarded video shown", game.Run("tap OnClickRewardContinue"));
        Assert.Contains("status GAME", game.Show());
        Assert.False(BunnyController.Instance.IsDead);

        // A second death skips CONTINUE and goes straight to STATS, so only one continue is
        // offered per game.
        game.Die();
        string stats = game.Show();
        Assert.Contains("status STATS", stats);
        // scoreTexts[1] and bestScoreTexts[1] are the stats screen's copies; index 0 is on the
        // game or menu screen.
        Assert.Contains("text scoreTexts[1] = 1", stats);
        Assert.Contains("text newRecordText = NEW RECORD!", stats);
        Assert.Contains("text bestScoreTexts[1] = BEST SCORE: 1", stats);

        // Restart goes through the reward screen, while Menu goes back to the menu.
        Assert.Contains("status REWARD", game.Run("tap OnClickRestart", "show"));
        Assert.Contains("status MENU", game.Run("tap OnClickMenu", "show"));
    }

    [Fact]
    public void RewardWheelSpinsToABonusThenTheAdThenABonusGame()
    {
        using var game = new Launch();
        game.Run("tap OnClickPlay", "tap OnClickRewardStart");
        string bonus = string.Empty;
        // The test samples every 0.1 s, for at most 10 s, until the wheel writes its bonus.
        for (int i = 0; i < 100 && bonus == string.Empty; i++)
        {
            game.Run("wait 0.1");
            bonus = UIController.Instance.rewardBonusText.text;
        }
        Assert.Contains(bonus, new[] { "DOUBLE ROSES!", "DOUBLE CARROTS!" });
        Assert.Contains("status REWARD", game.Show());

        // Three more seconds show the ad and start the game. Only the flag that matches the bonus
        // is set.
        Assert.Contains("ad rewarded video shown", game.Run("wait 3"));
        Assert.Equal(GameStatus.GAME, GameController.Instance.GameStatus);
        Assert.Equal(bonus == "DOUBLE ROSES!", GameController.Instance.IsDoubleRoses);
        Assert.Equal(bonus == "DOUBLE CARROTS!", GameController.Instance.IsDoubleCarrots);
    }

    [Fact]
    public void TutorialWalksThroughItsStepsAndBackLeavesIt()
    {
        using var game = new Launch();
        // The tutorial stays on in this game, and Escape skips only its intro.
        game.Run("tap OnClickPlay", "tap OnClickPlayNoRewards", "key Escape");
        Assert.Contains("text tutorialInGameText = TAP THE SCREEN TO TURN THE BUNNY", game.Show());

        // Four turns finish the first tutorial step and bring out a carrot.
        game.Run("tap BunnyGameButton", "tap BunnyGameButton", "tap BunnyGameButton", "tap BunnyGameButton");
        Assert.Contains("text tutorialInGameText = GO AND GET THE CARROT!", game.Show());
        Assert.True(GameController.Instance.Carrots[0].activeInHierarchy);

        game.Run("wait 1.67", "tap BunnyGameButton", "wait 1.67");
        // The waits and the tap in between reach step 5, where tapping the power-up button moves
        // to step 6.
        Assert.Equal(5, GameController.Instance.TutorialStep);
        game.Run("tap BunnyGamePowerUpButton");
        Assert.Equal(6, GameController.Instance.TutorialStep);

        // 7.2 s lets the power-up run out, after which the tutorial brings out the rose and its
        // compass hint.
        game.Run("wait 7.2");
        Assert.Contains("text tutorialInGameText = FOLLOW THE COMPASS AND GET THE ROSE!", game.Show());
        Assert.True(RoseController.Instance.gameObject.activeInHierarchy);

        // Three taps turn the bunny toward the rose. Seven seconds later the rose is scored and a
        // bull appears with its warning text.
        game.Run("tap BunnyGameButton", "tap BunnyGameButton", "tap BunnyGameButton", "wait 7");
        string screen = game.Show();
        Assert.Contains("text tutorialInGameText = A BULL! RUN AWAY AND DON'T LET IT CATCH YOU!", screen);
        Assert.Contains("score 1", screen);
        Assert.True(GameController.Instance.Bulls[0].activeInHierarchy);

        // Escape during a game returns to the menu.
        Assert.Contains("status MENU", game.Run("key Escape", "show"));
    }

    [Fact]
    public void MissionShowsAtTheStartAndIsDoneOnTheStatsScreen()
    {
        using var game = new Launch();
        game.Play();
        // The mission text is checked after 1.1 s of play.
        Assert.Contains("text missionText = MISSION: GATHER 5 ROSES", game.Run("wait 1.1", "show"));

        // A score of 5 meets the first mission's limit, so skipping to the stats moves
        // MissionIndex from 0 to 1 and the next game shows the 10-rose mission.
        GameController.Instance.Score = 5;
        game.Die();
        game.Run("tap OnClickSkipReward", "wait 0.1");
        Assert.Equal(1, GamePreferences.Instance.MissionIndex);

        game.Run("tap OnClickRestart", "tap OnClickPlayNoRewards");
        Assert.Contains("text missionText = MISSION: GATHER 10 ROSES", game.Run("wait 1.1", "show"));
    }

    [Fact]
    public void PauseStopsTheGameItsSoundsAndMusicUntilResumed()
    {
        using var game = new Launch();
        game.Play();
        // The bunny runs for half a second before the pause, then one second passes while paused.
        game.Run("wait 0.5", "tap OnClickPause", "wait 1");
        Vector3 paused = BunnyController.Instance.transform.position;
        Assert.Contains("status PAUSE", game.Show());
        Assert.False(SoundController.Instance.bunnyRunAudioSource.isPlaying);
        // Music source 0 plays while paused, and MusicFollowsTheState shows it is the one named
        // "menu".
        Assert.Equal(0, MusicController.Instance.IndexPlaySource);

        game.Run("wait 1");
        // The bunny's y does not change during a second of pause.
        Assert.Equal(paused.y, BunnyController.Instance.transform.position.y);

        game.Run("tap OnClickBack", "wait 1");
        Assert.Contains("status GAME", game.Show());
        // Direction 0 is down in Launch.Ahead's table. About 3 units a second makes y fall by more
        // than 2 in the second after resuming.
        Assert.True(BunnyController.Instance.transform.position.y < paused.y - 2);
        Assert.True(SoundController.Instance.bunnyRunAudioSource.isPlaying);
        Assert.Equal(1, MusicController.Instance.IndexPlaySource);

        // Escape toggles between pause and game. Going to the background sends
        // OnApplicationPause(true), which pauses the game.
        Assert.Contains("status PAUSE", game.Run("key Escape", "show"));
        Assert.Contains("status GAME", game.Run("key Escape", "show"));
        Assert.Contains("status PAUSE", game.Run("background", "show"));
    }

    [Fact]
    public void SettingsSwitchSoundMusicTutorialLanguageAndShare()
    {
        using var game = new Launch();
        // Each settings tap switches its preference from 1 to 0, and the text on screen follows.
        game.Run("tap OnClickSettings", "tap OnClickSound", "tap OnClickMusic", "tap OnClickTutorial");
        string screen = game.Show();
        Assert.Contains("status SETTINGS", screen);
        Assert.Contains("text soundText = SOUND OFF", screen);
        Assert.Contains("text musicText = MUSIC OFF", screen);
        Assert.Contains("text tutorialText = TUTORIAL OFF", screen);
        Assert.Equal((0, 0, 0), (GamePreferences.Instance.Sound, GamePreferences.Instance.Music, GamePreferences.Instance.Tutorial));

        // From English, one language tap moves to the next language in the list, and the settings
        // title changes with it.
        screen = game.Run("tap OnClickLanguage", "show");
        Assert.Contains("text languageText = Slovenčina", screen);
        Assert.Contains("text settingsText = NASTAVENIA", screen);

        // Each share or brand tap prints an "open" line with the address it would open. Share and
        // media indexes go through the tap's number argument.
        string opened = game.Run("tap OnClickShareGame 0", "tap OnClickShareGame 1", "tap OnClickBrand", "tap OnClickBrandMedia 0", "tap OnClickBrandMedia 1", "tap OnClickBrandMedia 2");
        Assert.Contains("open https://www.facebook.com/dialog/feed?", opened);
        Assert.Contains("open http://twitter.com/home?status=", opened);
        Assert.Contains("open https://play.google.com/store/apps/dev?id=", opened);
        Assert.Contains("open https://www.facebook.com/ValtaniaGames/", opened);
        Assert.Contains("open https://twitter.com/ValtaniaGames", opened);
        Assert.Contains("open https://www.instagram.com/valtania.games/", opened);
    }

    [Fact]
    public void CustomizeChangesEveryBunnyAndIsSaved()
    {
        using var game = new Launch();
        // The numbers are the indexes passed to each button's method: color 3, tail 2, ear 4.
        game.Run("tap OnClickCustomize", "tap OnClickBunnyColorButton 3", "tap OnClickBunnyTailButton 2", "tap OnClickBunnyEarButton 4");
        Assert.Contains("status CUSTOMIZE", game.Show());

        CustomizeBunnyController customize = CustomizeBunnyController.Instance;
        Color color = customize.bunnyColors[3];
        // The same choice must reach the customize preview, the running bunny's sprites, the
        // healer bull's bunny and the saved preferences.
        Assert.Equal(color, Named<Image>(customize.customizeBunny, GameConstants.BUNNY_BODY).color);
        Assert.Equal(customize.bunnyTails[2], Named<Image>(customize.customizeBunny, GameConstants.BUNNY_TAIL).sprite);
        Assert.Equal(customize.bunnyEars[4], Named<Image>(customize.customizeBunny, GameConstants.BUNNY_LEFT_EAR).sprite);
        Assert.Equal(color, Named<SpriteRenderer>(BunnyController.Instance.spriterObject, "front_body").color);
        Assert.Equal(customize.bunnyTails[2], Named<SpriteRenderer>(BunnyController.Instance.spriterObject, "tail").sprite);
        Assert.Equal(color, Named<Image>(HealerBullBunnyController.Instance.bunny, "bunny-body-one").color);
        Assert.Equal(HealerBullBunnyController.Instance.bunnyFrontEars[4], Named<Image>(HealerBullBunnyController.Instance.bunny, "bunny-ear-front").sprite);
        Assert.Equal((3, 2, 4), (GamePreferences.Instance.BunnyColor, GamePreferences.Instance.BunnyTail, GamePreferences.Instance.BunnyEar));

        game.Run("key Escape", "tap OnClickPlay", "tap OnClickPlayNoRewards");
        // A new game's intro bunny also takes the saved color.
        Assert.Equal(color, Named<SpriteRenderer>(IntroBunnyController.Instance.spriterBunny, "front_body").color);
    }

    [Fact]
    public void BackAtTheMenuShowsTheQuitScreenThatPromotesRatesAndQuits()
    {
        using var game = new Launch();
        // Escape at the menu opens the quit screen, with a cross-promotion text in capitals.
        string screen = game.Run("key Escape", "show");
        Assert.Contains("status QUIT", screen);
        Assert.Matches("text crossGameText = [A-Z]", screen);

        string opened = game.Run("tap OnClickGameCrossPromotion", "tap OnClickRate");
        // The regex needs the cross-promotion line first and then the rate line, the second for
        // the game's own store page. "\\?" matches a literal question mark.
        Assert.Matches("open https://play.google.com/store/apps/details\\?id=.+\nopen https://play.google.com/store/apps/details\\?id=com.valtania.olebunny", opened);

        game.Run("tap OnClickCustomize", "tap OnClickBunnyColorButton 2");
        // The file is deleted first, so finding the color in it proves that quitting wrote it.
        File.Delete(Launch.PreferencesFile);
        // Program.Run is called directly because Launch.Run drops the return value. False means
        // the game ended.
        Assert.False(Program.Run("tap OnClickQuitGame"));
        Assert.Contains("bunnycolor=2", File.ReadAllText(Launch.PreferencesFile));
    }

    [Fact]
    public void PlayGamesSignsInShowsItsScreensAndKeepsTheBestScore()
    {
        using var game = new Launch();
        // A fresh launch is signed in at once, so the leaderboard and achievements print straight
        // away.
        Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
        game.Play();
        GameController.Instance.Score = 6;
        game.Die();
        game.Run("tap OnClickSkipReward");
        Assert.Contains("leaderboard LEADERBOARD_ID_BEST_SCORE 6", game.Run("tap OnClickHighscore"));
        Assert.Contains("achievements ACHIEVEMENT_ID_01 100", game.Run("tap OnClickAchievements"));

        game.Run("quit");
        // With the saved sign-in flag set to 0, the next launch starts signed out.
        File.WriteAllText(Launch.PreferencesFile, File.ReadAllText(Launch.PreferencesFile).Replace("googleplayserviceslogin=1", "googleplayserviceslogin=0"));
        using var again = new Launch(keepPreferences: true);
        Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
        // Tapping highscore while signed out first shows a waiting text. After 0.1 s the
        // leaderboard prints the kept best of 6 and the text is gone.
        Assert.Contains("text GPSStatusText[0] = PLEASE WAIT...", again.Run("tap OnClickHighscore", "show"));
        Assert.Contains("leaderboard LEADERBOARD_ID_BEST_SCORE 6", again.Run("wait 0.1"));
        Assert.DoesNotContain("GPSStatusText", again.Show());
    }

    [Fact]
    public void ShareScoreOpensTwitterAndInviteSendsTheLocalizedInvite()
    {
        using var game = new Launch(lang: "es_ES.UTF-8");
        game.Play();
        Launch.Ahead(RoseController.Instance.gameObject, 1);
        game.Run("wait 0.5");

        // The newlines are replaced because "." in a .NET regex does not match "\n", so the
        // pattern can span every printed line.
        Assert.Matches("open http://twitter.com/home\\?status=.*1.*com.valtania.olebunny", game.Run("tap OnClickShareScore").Replace("\n", " "));
        string invite = game.Run("tap OnClickInviteFriend");
        Assert.StartsWith("invite Olé Bunny | ", invite);
        // The invite message is taken from the language strings, so the Spanish text must contain
        // "toros".
        Assert.Contains(LanguageController.Instance.GetLanguageString("firebase_invite_message"), invite);
        Assert.Contains("toros", invite);
    }

    [Fact]
    public void RemoveAdsAsksTheStoreAndOnlyAPaidAnswerSetsNoAds()
    {
        using var game = new Launch();
        // Purchases.Paid starts false, so the answer is unpaid and NoAds stays 0. Setting Paid
        // makes the next purchase set NoAds to 1.
        Assert.Contains("store noads unpaid", game.Run("tap OnClickRemoveAds"));
        Assert.Equal(0, GamePreferences.Instance.NoAds);

        Store.Purchases.Paid = true;
        game.Run("tap OnClickRemoveAds");
        Assert.Equal(1, GamePreferences.Instance.NoAds);
    }

    [Fact]
    public void MusicFollowsTheStateAndSoundOffSilencesTheEffects()
    {
        using var game = new Launch();
        game.Play();
        // After 1.1 s of play, the only music playing is "run".
        Assert.Equal(new[] { "run" }, Playing(game.Run("wait 1.1", "show")));
        Assert.Contains("menu", Playing(game.Run("tap OnClickPause", "wait 0.5", "show")));

        // Settings are opened from the pause screen. Back twice returns to the pause screen and
        // then to the game, with music and sound off.
        game.Run("tap OnClickSettings", "tap OnClickMusic", "tap OnClickSound", "tap OnClickBack", "tap OnClickBack", "wait 0.1");
        Assert.Empty(Playing(game.Show()));
        // With sound off, four turns do not play "Ole" and the run sound stays silent. The "?."
        // allows for no clip having been played at all.
        game.Run("tap OnClickPause", "tap OnClickBack", "tap BunnyGameButton", "tap BunnyGameButton", "tap BunnyGameButton", "tap BunnyGameButton");
        Assert.NotEqual("Ole", SoundController.Instance.bunnyAudioSource.lastPlayed?.name);
        Assert.False(SoundController.Instance.bunnyRunAudioSource.isPlaying);
    }

    [Fact]
    public void PreferencesAreKeptAcrossLaunchesButTheLanguageFollowsTheSystem()
    {
        using (var game = new Launch())
        {
            game.Play();
            Launch.Ahead(RoseController.Instance.gameObject, 1);
            game.Run("wait 0.5");
            game.Die();
            game.Run("tap OnClickSkipReward", "tap OnClickMenu", "tap OnClickSettings", "tap OnClickSound", "tap OnClickMusic", "tap OnClickLanguage");
            // Before quitting, the first launch saves a best of 1, one game played, sound, music
            // and tutorial off, ear 5 and the next language.
            game.Run("tap OnClickBack", "tap OnClickCustomize", "tap OnClickBunnyEarButton 5", "quit");
        }
        using var again = new Launch(keepPreferences: true);
        GamePreferences kept = GamePreferences.Instance;
        // Language comes back 0 because LANG is English, not the language picked before, while the
        // other preferences are kept.
        Assert.Equal((1, 1, 0, 0, 0, 5, 0), (kept.BestScore, kept.GamesPlayed, kept.Sound, kept.Music, kept.Tutorial, kept.BunnyEar, kept.Language));
        Assert.Contains("text bestScoreTexts[0] = BEST SCORE: 1", again.Show());
        // Play is not used here because the tutorial is already off. Dying then shows the healer
        // bull's bunny with the kept ear.
        again.Run("tap OnClickPlay", "tap OnClickPlayNoRewards", "key Escape");
        again.Die();
        Assert.Equal(HealerBullBunnyController.Instance.bunnyFrontEars[5], Named<Image>(HealerBullBunnyController.Instance.bunny, "bunny-ear-front").sprite);
        Assert.Equal(HealerBullBunnyController.Instance.bunnyBackEars[5], Named<Image>(HealerBullBunnyController.Instance.bunny, "bunny-ear-back").sprite);
    }

    private static string[] Playing(string screen)
    {
        // Keeps the name after "music " (6 characters) on each music line, one name per source
        // playing.
        return screen.Split('\n').Where(l => l.StartsWith("music ")).Select(l => l.Substring(6)).ToArray();
    }

    private static T Named<T>(GameObject parent, string name) where T : Component
    {
        // First throws when no component below the parent has that name, so a wrong name fails the
        // test there.
        return parent.GetComponentsInChildren<T>().First(c => c.gameObject.name == name);
    }
}
