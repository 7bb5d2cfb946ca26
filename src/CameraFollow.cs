/*
 * Moves the camera rig after the player's car during physics steps, keeping a fixed offset, and
 * switches between the camera objects in cam. The chosen camera index persists in the Cam pref.
 * SetCam in Start must run before ToggleCam so that activeCam is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraFollow : MonoBehaviour                        
{
    public static CameraFollow Instance;
    public Transform target;
    public float speed;
    public bool lockX;
    public bool lockY;
    public bool lockZ;
    public int offsetIndex;
    public Vector3[] offset;
    Vector3 targetPosition;

    private GameObject activeCam;
    public GameObject[] cam;
    public Text camID;

    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        SetCam();
    }

    void FixedUpdate()
    {
        // While paused the rig stays where it is.
        if(UIManager.GameState == eGameState.STATE_PAUSE)
        {
            return;
        }
        OldFollow();
    }

    void OldFollow()
    {
        if(PlayerController.Car == null)
        {
            return;
        }

        // On the first step with a car, the current gap overwrites offset[offsetIndex], so the
        // camera keeps its starting distance instead of the inspector value.
        if(target == null)
        {
            GetCurrentCar();
            offset[offsetIndex] = target.position-transform.position;
        }

        // Example: car at z 100 with offset z 10 gives a target z of 90. Each locked axis is then
        // pinned to 0.
        targetPosition = target.position - offset[offsetIndex];

        if(lockX) targetPosition.x = 0f;
        if(lockY) targetPosition.y = 0f;
        if(lockZ) targetPosition.z = 0f;

        // Lerp closes a fixed share of the gap each step: with speed 5 and a 0.02 step, 10%.
        transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * speed);
    }

    void GetCurrentCar()
    {
        target = PlayerController.Car.transform;
    }

    public void ToggleCam()
    {
        int num = PlayerPrefs.GetInt("Cam", 0);
        // The stored index wraps past the last camera. The new one is shown before the old one is
        // hidden, and the label is 1-based.
        num = (num + 1) % cam.Length;
        cam[num].SetActive(true);
        activeCam.SetActive(false);
        activeCam = cam[num];
        camID.text = (num + 1).ToString();
        PlayerPrefs.SetInt("Cam", num);
    }

    private void SetCam()
    {
        int num = PlayerPrefs.GetInt("Cam", 0);
        camID.text = (num + 1).ToString();
        cam[num].SetActive(true);
        activeCam = cam[num];
    }
}
