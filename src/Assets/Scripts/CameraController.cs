using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Camera cam;

    public static CameraController Instance { get; set; }
        
    public GameObject followObject;

    private Vector3 offset;
    private readonly Color bgColor = new Color(1, 0.8352941f, 0.30980393f);
    private Vector3 originalPosition;
    private float shakeAmount;
    private bool isShake;

    private void Awake()
    {
        // Instance holds whichever CameraController ran Awake most recently, so other scripts can
        // reach it statically.
        Instance = this;
    }

    private void Start()
    {        
        // The offset is captured once from the scene layout; every later frame keeps the camera at
        // this same displacement from the target.
        offset = cam.gameObject.transform.position - followObject.transform.position;
        cam.backgroundColor = bgColor;
    }

    private void LateUpdate()
    {
        // LateUpdate runs after every Update, so the target has already moved this frame; outside
        // the Game status the camera stays where it was.
        if (GameController.Instance.GameStatus == GameStatusType.Game)
        {
            if (isShake)
            {
                // A fresh random point within a sphere of radius shakeAmount is added each frame,
                // so shakeAmount 0.5 jitters the camera up to half a unit.
                cam.gameObject.transform.position = followObject.transform.position + offset + Random.insideUnitSphere * shakeAmount;
            }
            else
            {
                cam.gameObject.transform.position = followObject.transform.position + offset;
            }
        }
    }

    /// <summary>
    /// Shaking lasts until ShakeOff is called.
    /// </summary>
    public void ShakeOn(float shakeAmount)
    {
        this.shakeAmount = shakeAmount;
        isShake = true;
    }

    public void ShakeOff()
    {
        isShake = false;
    }

    public bool IsShake()
    {
        return isShake;
    }
}
