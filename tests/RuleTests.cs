/*
 * Checks the single rules and branches that the play-through tests rely on: mission limits,
 * power-up stacking, compass distances, turning, bull power-ups, the wheel's quarters, records,
 * Back navigation, languages and the tutorial's game over. Each test starts its own Launch; the
 * fixed seed of 1 makes random outcomes repeat unless a test passes another seed. Stats sets a
 * score and ends the game on the stats screen, so the next game is started with Restart and the
 * play button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules and branches that the jobs rest on
public class RuleTests
{
    [Fact]
    public void MissionIsDoneAtItsLimitAndTheIndexStopsAfterTheLastMission()
    {
        using var game = new Launch();
        game.Play();
        // With MissionIndex set to 2, a score of 14 leaves the index at 2 and 15 moves it to 3. A
        // score of 20 then leaves it at 3, since no further mission follows.
        GamePreferences.Instance.MissionIndex = 2;

        var indexes = new List<int>();
        foreach (int score in new[] { 14, 15, 20 })
        {
            Stats(game, score);
            indexes.Add(GamePreferences.Instance.MissionIndex);
            game.Run("tap OnClickRestart", "tap OnClickPlayNoRewards");
        }

        Assert.Equal(new[] { 2, 3, 3 }, indexes);
    }

    [Fact]
    public void StackedPowerUpNeverRepeatsTheOneBeforeIt()
    {
        using var game = new Launch();
        game.Play();
        UIController ui = UIController.Instance;
        for (int i = 0; i < 4; i++)
        {
            // Four carrots, each half a second apart, give the button one power-up and the stack
            // three.
            Launch.Ahead(GameController.Instance.Carrots[i], 1);
            game.Run("wait 0.5");
        }

        // The button's index counts powerUpSprites, where 0 is empty. Adding 1 to a stack index
        // puts both on the same scale, which must stay within 1 to 3.
        var types = new List<int> { Array.IndexOf(ui.powerUpSprites, ui.powerUpButton.GetComponent<Image>().sprite) };
        types.AddRange(ui.powerUpStackButtons.Where(b => b.activeInHierarchy).Select(b => Array.IndexOf(ui.powerUpStackSprites, b.GetComponent<Image>().sprite) + 1));

        Assert.Equal(4, types.Count);
        Assert.All(types, t => Assert.InRange(t, 1, 3));
        // Each power-up must differ from the one directly before it.
        Assert.All(Enumerable.Range(1, 3), i => Assert.NotEqual(types[i - 1], types[i]));
    }

    [Fact]
    public void CompassWarnsNearTheDistanceLimitAndEndsTheGamePastIt()
    {
        using var game = new Launch();
        game.Play();
        GameObject compass = GameObject.FindGameObjectsWithTag("Compass")[0];
        Transform rose = RoseController.Instance.transform;
        Animator animator = compass.GetComponent<Animator>();

        // At 95 units the warning shows. At 50 it clears and the compass is idle and visible, and
        // at 3 the compass hides. At 110 the game ends by distance and reaches CONTINUE after 4.5
        // s.
        rose.position = compass.transform.position + new Vector3(0, 95, 0);
        game.Run("wait 0.05");
        Assert.True(UIController.Instance.distanceWarning.activeInHierarchy);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName(GameConstants.ANIM_COMPASS_WARNING));

        rose.position = compass.transform.position + new Vector3(0, 50, 0);
        game.Run("wait 0.05");
        Assert.False(UIController.Instance.distanceWarning.activeInHierarchy);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName(GameConstants.ANIM_COMPASS_IDLE));
        Assert.True(compass.GetComponent<SpriteRenderer>().enabled);

        rose.position = compass.transform.position + new Vector3(0, 3, 0);
        game.Run("wait 0.05");
        Assert.False(compass.GetComponent<SpriteRenderer>().enabled);

        rose.position = compass.transform.position + new Vector3(0, 110, 0);
        game.Run("wait 0.05");
        Assert.True(GameController.Instance.IsGameOverDistanceRose);
        Assert.Contains("status CONTINUE", game.Run("wait 4.5", "show"));
    }

    [Fact]
    public void EachTurnRunsTheNextWayAndTheEnvironmentIsPlacedAheadOfIt()
    {
        using var game = new Launch();
        game.Play();
        // Turn i gives Direction (i + 1) % 4, which Launch.Ahead maps in order to right, up, left
        // and down, so ways[i] is the way run after that turn.
        Vector2[] ways = { Vector2.right, Vector2.up, Vector2.left, Vector2.down };
        Transform tree = EnvironmentController.Instance.transform.GetChild(0);
        for (int i = 0; i < 4; i++)
        {
            game.Run("tap BunnyGameButton");
            Assert.Equal((i + 1) % 4, BunnyController.Instance.Direction);

            Vector3 bunny = BunnyController.Instance.transform.position;
            // The tree is put 40 units behind. After half a second the bunny has moved 1.5 units
            // along the way, and the tree has been placed 20 units ahead of the bunny's starting
            // point.
            tree.position = bunny - (Vector3)(ways[i] * 40);
            game.Run("wait 0.5");
            Vector3 moved = BunnyController.Instance.transform.position - bunny;
            Assert.Equal(ways[i].x * 1.5f, moved.x, 1);
            Assert.Equal(ways[i].y * 1.5f, moved.y, 1);
            Vector3 ahead = tree.position - bunny;
            Assert.Equal(20, ways[i].x * ahead.x + ways[i].y * ahead.y, 0);
        }
    }

    [Fact]
    public void ScaryBunnyDrivesBullsAwayAndAHiddenBunnyDoesNotDie()
    {
        using var game = new Launch();
        game.Play();
        GameObject bull = GameController.Instance.Bulls[0];

        // Under power-up 2, a bull that touches the bunny does not kill it.
        game.PowerUp(2);
        Launch.Ahead(bull, 1);
        game.Run("wait 0.5");
        Assert.False(BunnyController.Instance.IsDead);

        // Under power-up 3, a bull 5 units ahead ends up more than 5.3 units away after one
        // second, with the bull's "Scary" sound.
        game.PowerUp(3);
        Launch.Ahead(bull, 5);
        game.Run("wait 1");
        Assert.True((bull.transform.position - BunnyController.Instance.transform.position).magnitude > 5.3f);
        Assert.Equal("Scary", SoundController.Instance.bullAudioSource.lastPlayed.name);
    }

    [Fact]
    public void WheelAngleGivesDoubleRosesOrDoubleCarrotsByQuarter()
    {
        var bonuses = new HashSet<string>();
        // Each seed goes through OLEBUNNY_SEED, so the wheel stops at a different angle for each
        // launch.
        for (int seed = 1; seed <= 6; seed++)
        {
            using var game = new Launch(seed: seed);
            game.Run("tap OnClickPlay", "tap OnClickRewardStart");
            for (int i = 0; i < 100 && UIController.Instance.rewardBonusText.text == string.Empty; i++)
            {
                game.Run("wait 0.1");
            }
            float angle = RewardWheelController.Instance.rewardWheel.transform.localEulerAngles.z;
            // The quarters (0, 90] and (180, 270] give double roses, and the others give double
            // carrots. For example, 45 gives roses, while 135 and 0 give carrots.
            string bonus = (angle > 0 && angle <= 90) || (angle > 180 && angle <= 270) ? "DOUBLE ROSES!" : "DOUBLE CARROTS!";
            Assert.Equal(bonus, UIController.Instance.rewardBonusText.text);
            bonuses.Add(bonus);
        }
        // Across the six seeds, both bonuses must come up.
        Assert.Equal(2, bonuses.Count);
    }

    [Fact]
    public void BestScoreAndNewRecordOnlyForAScoreAtLeastTheBest()
    {
        using var game = new Launch();
        game.Play();
        var records = new List<string>();
        foreach (int score in new[] { 0, 2, 1, 2 })
        {
            Stats(game, score);
            // Each entry joins the record text with the best score. 0 gives "0", 2 is a record, 1
            // gives "2", and a second 2 ties the best and is again shown as a record.
            records.Add(UIController.Instance.newRecordText.text + GamePreferences.Instance.BestScore);
            game.Run("tap OnClickRestart", "tap OnClickPlayNoRewards");
        }
        Assert.Equal(new[] { "0", "NEW RECORD!2", "2", "NEW RECORD!2" }, records);
    }

    [Fact]
    public void BackLeavesEachScreenForTheOneBehindIt()
    {
        using var game = new Launch();
        // The list holds pairs: a command, then the status expected after it.
        string[] screens =
        {
            "key Escape", "QUIT", "key Escape", "MENU",
            "tap OnClickSettings", "SETTINGS", "key Escape", "MENU",
            "tap OnClickCustomize", "CUSTOMIZE", "key Escape", "MENU",
            "tap OnClickPlay", "REWARD", "key Escape", "INTRO", "key Escape", "GAME",
            "key Escape", "MENU"
        };
        for (int i = 0; i < screens.Length; i += 2)
        {
            // The "\n" after the status stops a shorter status name from matching a longer one
            // that starts with it.
            Assert.Contains("status " + screens[i + 1] + "\n", game.Run(screens[i], "show"));
        }
    }

    [Fact]
    public void EachLanguageFollowsTheSystemAndTheLanguageButtonWrapsAround()
    {
        // The order matches stringsXmls and the Language index: "de" is 8.
        string[] languages = { "en", "sk", "cs", "es", "pt", "it", "nb", "ro", "de" };
        string[] keys = null;
        for (int i = 0; i < languages.Length; i++)
        {
            using var game = new Launch(lang: languages[i] + "_XX.UTF-8");
            // Every strings file must have the same keys in the same order as the one before it.
            string[] fileKeys = XDocument.Parse(LanguageController.Instance.stringsXmls[i].text).Root.Elements().Select(e => (string)e.Attribute("name")).ToArray();
            Assert.Equal(keys ?? fileKeys, fileKeys);
            keys = fileKeys;
            Assert.Equal(i, GamePreferences.Instance.Language);
            Assert.Contains("text menuPlayGameText = " + LanguageController.Instance.GetLanguageString("ui_menu_play_game") + "\n", game.Show());
        }

        using var cycle = new Launch();
        cycle.Run("tap OnClickSettings");
        var names = new List<string>();
        // Nine taps go from English through the other eight languages and back to English. The
        // settings title is checked in each language.
        for (int i = 0; i < 9; i++)
        {
            cycle.Run("tap OnClickLanguage");
            names.Add(UIController.Instance.languageText.text);
            Assert.Equal(LanguageController.Instance.GetLanguageString("ui_settings"), UIController.Instance.settingsText.text);
        }
        Assert.Equal(new[] { "Slovenčina", "Čeština", "Español", "Português", "Italiano", "Norsk", "Română", "Deutsch", "English" }, names);
    }

    [Fact]
    public void TutorialGameOverSkipsTheContinueAndTheNextIntroCanBeSkipped()
    {
        using (var game = new Launch())
        {
            // In the first, tutorial game the skip button is still hidden at 1.2 s. A death there
            // goes straight to STATS with no continue.
            game.Run("tap OnClickPlay", "tap OnClickPlayNoRewards", "wait 1.2");
            Assert.False(UIController.Instance.skipIntroButton.activeInHierarchy);
            game.Run("key Escape");
            game.Die();
            Assert.Contains("status STATS", game.Show());
            game.Run("quit");
        }
        // On the second launch, with kept preferences, the intro shows the skip button, and
        // tapping it starts the game.
        using var again = new Launch(keepPreferences: true);
        again.Run("tap OnClickPlay", "tap OnClickPlayNoRewards", "wait 1.2");
        Assert.Contains("skipIntroButton", again.Show());
        Assert.Contains("status GAME", again.Run("tap OnClickSkipIntroAndPlay", "show"));
    }

    // The game ends with that score on the stats screen, then the next one starts
    private static void Stats(Launch game, int score)
    {
        GameController.Instance.Score = score;
        game.Die();
        // Skipping the reward leaves the continue screen, and 0.1 s lets the stats screen come up
        // before the status is checked.
        game.Run("tap OnClickSkipReward", "wait 0.1");
        Assert.Equal(GameStatus.STATS, GameController.Instance.GameStatus);
    }
}
