/*
 * Runs the bonus reward wheel while the game is in the REWARD state. Init resets the wheel to 45°
 * and shows the spin buttons. SpinWhell gives it a random speed. Update then turns it at full
 * speed for two seconds and slows it at 100 degrees per second². Once it stops, CheckRewardValue
 * reads the final angle as reward 1 or 2 and plays the win effects. After a 2.5 second pause, a
 * rewarded video is shown with that reward.
 */
using System;
using UnityEngine;

public class RewardWheelController : MonoBehaviour {

    private const int STOP_VELOCITY = 100;

    public static RewardWheelController Instance { get; set; }

    public GameObject rewardWheel;
    public Animator animatorWheel;
    public ParticleSystem particleRoseBurst;

    private int reward;
    private bool isTurn;
    private bool isCheck;
    private float speed;
    private float stopCounter;
    private float waitTimer;
    private bool isAd;

    private void Awake() {
        RewardWheelController.Instance = this;
    }

    private void Update() {
        // Nothing moves until SpinWhell sets isTurn, and the wheel freezes if the game leaves the
        // REWARD state.
        if(GameController.Instance.GameStatus == GameStatus.REWARD && isTurn) {
            rewardWheel.transform.Rotate(0.0f, 0.0f, Time.deltaTime * speed);

            // The two-second full-speed phase; returning early keeps the slowdown from starting.
            // With speed 400, the slowdown lasts 4 more seconds, so the wheel stops about 6
            // seconds after the spin.
            if(stopCounter > 0.0f) {
                stopCounter -= Time.deltaTime;
                return;
            }

            if(speed > 0.0f) {
                speed -= Time.deltaTime * STOP_VELOCITY;
            }
            else {
                // The last slowdown step can push speed below zero, so it is clamped here. After
                // that, this branch runs on every frame, which is why CheckRewardValue guards
                // itself with isCheck.
                speed = 0.0f;
                CheckRewardValue();
                
                if(waitTimer > 0.0f) {
                    waitTimer -= Time.deltaTime;
                }
                else {
                    // isAd makes sure the video is requested once, even though this branch keeps
                    // running every frame after the wait ends.
                    if (!isAd) {
                        AdsVideoController.Instance.ShowRewardedVideo(true, reward);
                        isAd = true;
                    }
                }

            }
        }
    }

    private void CheckRewardValue() {
        if(!isCheck) {
            // Quadrants that alternate 1, 2, 1, 2 by 90° ranges of the local Z angle. An angle of
            // exactly 0 matches no branch, so reward keeps the 0 set by Init.
            if((rewardWheel.transform.localEulerAngles.z > 0.0f && rewardWheel.transform.localEulerAngles.z <= 90.0f)) {
                reward = 1;
            }
            else if(rewardWheel.transform.localEulerAngles.z > 90.0f && rewardWheel.transform.localEulerAngles.z <= 180.0f) {
                reward = 2;
            }
            else if(rewardWheel.transform.localEulerAngles.z > 180.0f && rewardWheel.transform.localEulerAngles.z <= 270.0f) {
                reward = 1;
            }
            else if(rewardWheel.transform.localEulerAngles.z > 270.0f && rewardWheel.transform.localEulerAngles.z <= 360.0f) {
                reward = 2;
            }

            UIController.Instance.UpdateRewardBonusText(reward);

            if(!particleRoseBurst.gameObject.activeInHierarchy) {
                particleRoseBurst.gameObject.SetActive(true);
                particleRoseBurst.Play();
            }

            SoundController.Instance.PlayRuleteSound(SoundController.RuleteSounds.Win);
            SoundController.Instance.PlayRoseSound();
            SoundController.Instance.PlayPeopleSound(SoundController.PeopleSounds.Applause);
            MusicController.Instance.IndexPlaySource = -1;

            animatorWheel.SetTrigger("win");
            // Counted down by Update before the video is shown, giving the win animation and
            // sounds time to play.
            waitTimer = 2.5f;

            isCheck = true;
        }
    }

    public void Init() {
        SoundController.Instance.PlayRuleteSound(SoundController.RuleteSounds.Intro);

        reward = 0;
        speed = 0.0f;
        stopCounter = 0.0f;
        waitTimer = 0.0f;
        rewardWheel.transform.localRotation = Quaternion.identity;
        // Starting at 45° places the resting wheel in the middle of the first quadrant instead of
        // on a boundary.
        rewardWheel.transform.Rotate(0.0f, 0.0f, 45.0f);

        isTurn = false;
        isCheck = false;
        isAd = false;

        animatorWheel.Rebind();

        particleRoseBurst.gameObject.SetActive(false);

        UIController.Instance.UpdateRewardButtonsVisibility(true);
    }

    public void SpinWhell() {
        if(!isTurn) {
            // The int overload of Range excludes the maximum, so speed is 300 to 499 degrees per
            // second.
            speed = UnityEngine.Random.Range(300, 500);
            stopCounter = 2.0f;

            UIController.Instance.UpdateRewardButtonsVisibility(false);
            animatorWheel.SetTrigger("spin");
            SoundController.Instance.PlayRuleteSound(SoundController.RuleteSounds.Spin);
            MusicController.Instance.IndexPlaySource = 6;

            isTurn = true;
        }
    }
}
