/*
 * Links the game to Google Play Games: it signs in when the saved preference asks for it, and
 * reports the stored best score and any achievements it has earned. Sign-in happens in two places.
 * The first is a one-time attempt on the first Update after Start. The second is a deferred
 * attempt that the two click handlers request by setting flags, which a later Update carries out.
 * After any successful sign-in, CheckAndUpdateBestScoreData pushes the current best score and
 * achievements. SaveGPServicesLogInStatus writes the sign-in state back to the preference that
 * Awake and the first Update read on the next launch.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class PlayServicesController : MonoBehaviour {

    /// <summary>
    /// Set in Awake to the most recently awakened instance, so other scripts can reach this
    /// component without a scene lookup.
    /// </summary>
    public static PlayServicesController Instance { get; set; }

    private void Awake() {
        PlayServicesController.Instance = this;
        // Activation happens here only when the player was signed in last time (preference value
        // 1); otherwise it waits until the player taps achievements or leaderboard.
        if(GamePreferences.Instance.GooglePlayServicesLogIn == 1) {
            PlayGamesPlatform.Activate();
        }
    }

    /// <summary>
    /// Frame flags that Update acts on: checkStart drives the single startup sign-in,
    /// checkActivation the sign-in requested by a click, and the other two record which screen to
    /// open once that sign-in finishes.
    /// </summary>
    private bool checkStart;
    private bool checkActivation;
    private bool checkAchievements;
    private bool checkHighscore;

    private void Start() {
        checkStart = true;
        checkActivation = false;
        checkAchievements = false;
        checkHighscore = false;
    }

    private void Update() {
        // Cleared after the first frame, so the startup sign-in is attempted at most once per
        // component lifetime, and only when the saved preference is 1.
        if(checkStart) {
            if(GamePreferences.Instance.GooglePlayServicesLogIn == 1) {
                PlayGamesPlatform.Instance.Authenticate((bool success) => {
                    if(success) {
                        CheckAndUpdateBestScoreData();
                    }
                });
            }
            checkStart = false;
        }

        // Cleared before calling Authenticate, so the request runs once and is not repeated on
        // every frame while the callback is pending.
        if(checkActivation) {
            checkActivation = false;
            PlayGamesPlatform.Instance.Authenticate((bool success) => {
                if(success) {
                    CheckAndUpdateBestScoreData();
                }
                // Runs whether or not sign-in succeeded: the "please wait" text set by the click
                // handler is cleared, and the requested screen is then opened.
                UIController.Instance.UpdateGPSStatusText(string.Empty);
                if(checkAchievements) {
                    Social.ShowAchievementsUI();
                    checkAchievements = false;
                }
                if(checkHighscore) {
                    Social.ShowLeaderboardUI();
                    checkHighscore = false;
                }
            });            
        }
    }

    /// <summary>
    /// Reads the best score from GamePreferences each time, so every sign-in or menu open resends
    /// the full set of earned achievements, not only newly earned ones.
    /// </summary>
    public void CheckAndUpdateBestScoreData() {
        UnlockBestScoreAchievements(GamePreferences.Instance.BestScore);
        SendBestScore(GamePreferences.Instance.BestScore);
    }

    /// <summary>
    /// If already signed in, the achievements screen opens at once and the data is refreshed.
    /// Otherwise the platform is activated, a waiting message is shown, and the next Update
    /// performs the sign-in and opens the screen.
    /// </summary>
    public void OnClickShowAchievements() {
        if(PlayGamesPlatform.Instance.IsAuthenticated()) {
            Social.ShowAchievementsUI();
            CheckAndUpdateBestScoreData();
        }
        else {
            PlayGamesPlatform.Activate();
            UIController.Instance.UpdateGPSStatusText(LanguageController.Instance.GetLanguageString("ui_gps_please_wait"));
            // Both flags must be set together: checkActivation starts the sign-in in Update, and
            // checkAchievements picks which screen its callback opens.
            checkActivation = true;
            checkAchievements = true;
        }
    }

    /// <summary>
    /// Same flow as OnClickShowAchievements, but it ends on the leaderboard screen through
    /// checkHighscore.
    /// </summary>
    public void OnClickShowHighscore() {
        if(PlayGamesPlatform.Instance.IsAuthenticated()) {
            Social.ShowLeaderboardUI();
            CheckAndUpdateBestScoreData();
        }
        else {
            PlayGamesPlatform.Activate();
            UIController.Instance.UpdateGPSStatusText(LanguageController.Instance.GetLanguageString("ui_gps_please_wait"));
            checkActivation = true;
            checkHighscore = true;
        }
    }

    public void SaveGPServicesLogInStatus() {
        // Stored as 1 or 0 because Awake and Update compare the preference to 1 to decide whether
        // to sign in automatically.
        GamePreferences.Instance.GooglePlayServicesLogIn = PlayGamesPlatform.Instance.IsAuthenticated() ? 1 : 0;
    }

    private void SendBestScore(int bestScore) {
        // The callback ignores the result, so a failed report is neither retried nor surfaced.
        PlayGamesPlatform.Instance.ReportScore(bestScore, "LEADERBOARD_ID_BEST_SCORE", success => { });
    }

    /// <summary>
    /// Each achievement k (1 to 36) needs two things: a best score at or above its threshold, and
    /// MissionIndex of at least k−1. Thresholds rise by 5 from 5 to 100 for achievements 1–20, then
    /// by 25 from 125 to 500 for achievements 21–36. For example, bestScore 60 with MissionIndex 3
    /// reports achievements 01–04: the score alone would qualify for 01–12, but the mission index
    /// caps it at 04. Every check is independent, so all qualifying achievements are reported on
    /// each call.
    /// </summary>
    private void UnlockBestScoreAchievements(int bestScore) {
        if(bestScore >= 5 && GamePreferences.Instance.MissionIndex >= 0) {
            // Progress 100 marks the achievement fully unlocked; the result callback is ignored.
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_01", 100.0f, success => { });
        }
        if(bestScore >= 10 && GamePreferences.Instance.MissionIndex >= 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_02", 100.0f, success => { });
        }
        if(bestScore >= 15 && GamePreferences.Instance.MissionIndex >= 2) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_03", 100.0f, success => { });
        }
        if(bestScore >= 20 && GamePreferences.Instance.MissionIndex >= 3) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_04", 100.0f, success => { });
        }
        if(bestScore >= 25 && GamePreferences.Instance.MissionIndex >= 4) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_05", 100.0f, success => { });
        }
        if(bestScore >= 30 && GamePreferences.Instance.MissionIndex >= 5) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_06", 100.0f, success => { });
        }
        if(bestScore >= 35 && GamePreferences.Instance.MissionIndex >= 6) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_07", 100.0f, success => { });
        }
        if(bestScore >= 40 && GamePreferences.Instance.MissionIndex >= 7) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_08", 100.0f, success => { });
        }
        if(bestScore >= 45 && GamePreferences.Instance.MissionIndex >= 8) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_09", 100.0f, success => { });
        }
        if(bestScore >= 50 && GamePreferences.Instance.MissionIndex >= 9) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_10", 100.0f, success => { });
        }
        if(bestScore >= 55 && GamePreferences.Instance.MissionIndex >= 10) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_11", 100.0f, success => { });
        }
        if(bestScore >= 60 && GamePreferences.Instance.MissionIndex >= 11) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_12", 100.0f, success => { });
        }
        if(bestScore >= 65 && GamePreferences.Instance.MissionIndex >= 12) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_13", 100.0f, success => { });
        }
        if(bestScore >= 70 && GamePreferences.Instance.MissionIndex >= 13) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_14", 100.0f, success => { });
        }
        if(bestScore >= 75 && GamePreferences.Instance.MissionIndex >= 14) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_15", 100.0f, success => { });
        }
        if(bestScore >= 80 && GamePreferences.Instance.MissionIndex >= 15) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_16", 100.0f, success => { });
        }
        if(bestScore >= 85 && GamePreferences.Instance.MissionIndex >= 16) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_17", 100.0f, success => { });
        }
        if(bestScore >= 90 && GamePreferences.Instance.MissionIndex >= 17) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_18", 100.0f, success => { });
        }
        if(bestScore >= 95 && GamePreferences.Instance.MissionIndex >= 18) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_19", 100.0f, success => { });
        }
        if(bestScore >= 100 && GamePreferences.Instance.MissionIndex >= 19) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_20", 100.0f, success => { });
        }
        // From here the score threshold step widens from 5 to 25 while the mission index still
        // rises by one per achievement.
        if(bestScore >= 125 && GamePreferences.Instance.MissionIndex >= 20) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_21", 100.0f, success => { });
        }
        if(bestScore >= 150 && GamePreferences.Instance.MissionIndex >= 21) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_22", 100.0f, success => { });
        }
        if(bestScore >= 175 && GamePreferences.Instance.MissionIndex >= 22) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_23", 100.0f, success => { });
        }
        if(bestScore >= 200 && GamePreferences.Instance.MissionIndex >= 23) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_24", 100.0f, success => { });
        }
        if(bestScore >= 225 && GamePreferences.Instance.MissionIndex >= 24) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_25", 100.0f, success => { });
        }
        if(bestScore >= 250 && GamePreferences.Instance.MissionIndex >= 25) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_26", 100.0f, success => { });
        }
        if(bestScore >= 275 && GamePreferences.Instance.MissionIndex >= 26) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_27", 100.0f, success => { });
        }
        if(bestScore >= 300 && GamePreferences.Instance.MissionIndex >= 27) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_28", 100.0f, success => { });
        }
        if(bestScore >= 325 && GamePreferences.Instance.MissionIndex >= 28) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_29", 100.0f, success => { });
        }
        if(bestScore >= 350 && GamePreferences.Instance.MissionIndex >= 29) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_30", 100.0f, success => { });
        }
        if(bestScore >= 375 && GamePreferences.Instance.MissionIndex >= 30) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_31", 100.0f, success => { });
        }
        if(bestScore >= 400 && GamePreferences.Instance.MissionIndex >= 31) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_32", 100.0f, success => { });
        }
        if(bestScore >= 425 && GamePreferences.Instance.MissionIndex >= 32) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_33", 100.0f, success => { });
        }
        if(bestScore >= 450 && GamePreferences.Instance.MissionIndex >= 33) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_34", 100.0f, success => { });
        }
        if(bestScore >= 475 && GamePreferences.Instance.MissionIndex >= 34) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_35", 100.0f, success => { });
        }
        if(bestScore >= 500 && GamePreferences.Instance.MissionIndex >= 35) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_36", 100.0f, success => { });
        }
    }
}
