/*
 * Wraps the ad network's rewarded video for the game. Awake publishes the component through the
 * static Instance, and IsRewardedVideoReady passes the network's answer straight through.
 * ShowRewardedVideo hands the network a callback that turns the watched-or-not result into the
 * next step on GameController or UIController.
 */
using UnityEngine;
using Ads;

public class AdsVideoController : MonoBehaviour {

    public static AdsVideoController Instance { get; set; }

    private void Awake() {
        // Any later instance's Awake replaces this one, and a caller that reads Instance before
        // any Awake has run finds it null.
        AdsVideoController.Instance = this;
    }

    public bool IsRewardedVideoReady() {
        return AdNetwork.IsRewardedVideoReady();
    }

    // A watched video starts the bonus game (reward 1 double roses, 2 double carrots) or continues the game
    public void ShowRewardedVideo(bool isReward, int reward) {
        AdNetwork.ShowRewardedVideo((bool watched) => {
            // With isReward true, a skipped video or a reward other than 1 or 2 falls back to
            // playing without a reward; with isReward false, watching continues the run and
            // skipping goes to the stats.
            if(isReward) {
                if(watched && reward == 1) {
                    GameController.Instance.InitGameRewardDoubleRoses();
                }
                else if(watched && reward == 2) {
                    GameController.Instance.InitGameRewardDoubleCarrots();
                }
                else {
                    UIController.Instance.OnClickPlayNoRewards();
                }
            }
            else if(watched) {
                GameController.Instance.Continue();
            }
            else {
                GameController.Instance.GoToStats();
            }
        });
    }
}
