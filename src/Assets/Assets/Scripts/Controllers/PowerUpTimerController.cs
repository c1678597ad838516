/*
 * Drives the power-up countdown bar through UIController. StartTimer records the full duration,
 * UpdateTimer feeds the remaining time each call, and Init hides the bar once the time reaches
 * zero.
 */
using UnityEngine;

public class PowerUpTimerController : MonoBehaviour {

    public const int WIDTH = 200;
    public const int HEIGHT = 4;

    public static PowerUpTimerController Instance { get; set; }

    private void Awake() {
        PowerUpTimerController.Instance = this;
    }

    private int maxTime;
    private bool isCounting;

    private Vector2 size;

    public void Init() {
        UIController.Instance.UpdatePowerUpTimerRect(false, WIDTH, HEIGHT);
        isCounting = false;
    }

    public void StartTimer(int time) {
        maxTime = time;
        UIController.Instance.UpdatePowerUpTimerRect(true, time, maxTime);
        isCounting = true;
    }

    public void UpdateTimer(float timer) {
        if(isCounting) {
            UIController.Instance.UpdatePowerUpTimerRect(true, timer, maxTime);
        }
        // Checked even when not counting, so any call with zero or less hides the bar and stops
        // counting.
        if(timer <= 0.0f) {
            Init();
        }
    }
}
