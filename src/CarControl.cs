/*
 * Drives the player's car during physics steps. Input sets acceleration and drift, Speed advances
 * once per step and is clamped to minSpeed to maxSpeed, and gears shift from changeGearLimit.
 * Touching a Separator puts the car in a crash state that brakes it hard until it leaves that
 * separator. In two-way mode, cars placed at positive x drive reversed.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CarControl : MonoBehaviour
{
    public GameObject chassis;
    public Rigidbody rigid;
    public float verticalInput;
    public float horizontalInput;
    public float speed;
    public float acceleration;
    public float brakePower;
    public float driftSpeed;
    public int minSpeed;
    public int maxSpeed;
    Vector3 targetPosition;

    public int currentGear;
    public int totalGears;
    public float[] changeGearLimit;
    public float[] handling;

    [SerializeField]
    private float steerInput;

    [SerializeField]
    private bool isCrash;

    public Collision c;

    public bool isReverse;

    public GameObject brakeLampLeft;
    public GameObject brakeLampRight;

    /// <summary>
    /// Starts at -1 so the first read of Speed always advances it.
    /// </summary>
    private float speedStepTime = -1f;

    /// <summary>
    /// The first read in each physics step advances speed by one acceleration step; later reads in
    /// the same step return it unchanged.
    /// </summary>
    public float Speed
    {
        get
        {
            if (speedStepTime == Time.fixedTime)
            {
                return speed;
            }
            speedStepTime = Time.fixedTime;
            if (!isCrash)
            {
                // Example: acceleration 10 with no input gives Accel -10; at a 0.02 step, speed
                // drops 0.2, but never below minSpeed.
                speed = Mathf.Clamp(speed + Accel * Time.deltaTime, minSpeed, maxSpeed);
            }
            else
            {
                // In a crash, speed always falls at five times the normal rate, whatever the sign
                // of the input.
                speed = Mathf.Clamp(speed + -Mathf.Abs(Accel * Time.deltaTime * 5), minSpeed, maxSpeed);
            }
            return speed;
        }
    }


    private float Accel
    {
        get
        {
            if (verticalInput > 0)
            {
                return acceleration * verticalInput;
            }
            else if (verticalInput < 0)
            {
                // Braking scales by brakePower: input -1, acceleration 10 and brakePower 2 give
                // -20.
                return acceleration * verticalInput * brakePower;
            }
            // With no input the car coasts down at the full acceleration rate.
            return -acceleration;
        }
    }

    private float Steer
    {
        get
        {
            // Each read changes steerInput, so reading Steer twice in one step would drift twice;
            // FixedUpdate reads it once. With no input it eases back toward 0; otherwise it moves
            // toward the input, limited to -1 to 1.
            if(horizontalInput == 0)
            {
                steerInput = Mathf.Lerp(steerInput, 0, Time.deltaTime * driftSpeed);
            }
            else
            {
                steerInput = Mathf.Clamp(steerInput + horizontalInput * Time.deltaTime * driftSpeed, -1f, 1f);
            }
            // The returned steer therefore stays within -1.2 to 1.2.
            return steerInput * 1.2f;
        }
    }

    void Awake()
    {
        rigid = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        if (UIManager.GameState == eGameState.STATE_OVER || UIManager.GameState == eGameState.STATE_PAUSE)
        {
            return;
        }
        // The chassis tilts 3 degrees per full unit of input and is turned 180 degrees when
        // reversed.
        chassis.transform.rotation = Quaternion.Euler(-3 * verticalInput, isReverse ? 180 : 0, 3 * horizontalInput);
        // The aim point is 20 units along world z, backwards when reversed. The sideways part
        // grows with steer, speed and the current gear's handling.
        targetPosition = transform.position + Vector3.forward * 20f * (isReverse ? -1 : 1);
        targetPosition += Vector3.right * Steer * Speed* handling[currentGear];
        // The first Speed read here advances speed for the step; later reads in this step return
        // the same value.
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * Speed);
        // The car shifts up once speed reaches the current gear's limit and down below the
        // previous one's. currentGear can reach totalGears, so changeGearLimit and handling need
        // totalGears + 1 entries.
        if (Speed >= changeGearLimit[currentGear])
        {
            ChangingGear(currentGear+1);
        }
        else if(currentGear > 0 && Speed < changeGearLimit[currentGear - 1])
        {
            ChangingGear(currentGear - 1);
        }
    }

    private void OnEnable()
    {
        // In two-way mode a car at positive x runs reversed, with a random whole speed from 45 to
        // 59 that also becomes its maxSpeed.
        if(GameManager.MODE == eGameMode.TWO_WAY)
        {
            var position = this.transform.position;
            if (position.x > 0f)
            {
                isReverse = true;
                speed = maxSpeed = Random.Range(45, 60);
            }
            else
            {
                isReverse = false;
            }
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if(other.transform.CompareTag("Separator"))
        {
            // The separator is kept so that exiting a different object does not end the crash.
            c = other;
            isCrash = true;
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (other.transform.CompareTag("Separator") && c.gameObject == other.gameObject)
        {
            isCrash = false;
        }
    }

    private void ChangingGear(int gear)
    {
        currentGear = Mathf.Clamp(gear, 0, totalGears);
    }
}
