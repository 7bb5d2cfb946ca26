/*
 * Drives the player bus's game-side behaviour on top of CarControl: it loads bus stats and the
 * chosen horn at Start, then each frame plays brake and drift sounds, drains health in fuel mode
 * and sets engine pitch from speed. Collisions with tagged vehicles cost health and slow the car,
 * and ReduceHealth ends the game at zero by setting STATE_OVER and calling GameManager.GameOver.
 * Honking plays the horn, raises onTelolet and lets the nearest kid group react when ScoreManager
 * accepts the honk. Other scripts reach the car through the static Car property, which is null
 * until Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PlayerController : MonoBehaviour {

    /// <summary>
    /// Set in Awake with no duplicate check, so the last PlayerController to wake is the one Car
    /// returns.
    /// </summary>
    public static PlayerController _Instance;

    public Image healthBar;
    public Animator healthAnim;
    public int busID;
    public int teloletID;

    /// <summary>
    /// Both health values are overwritten in PopulateStats, so the inspector value of 3 matters
    /// only before Start.
    /// </summary>
    public float health = 3;
    public float maxHealth;

    public delegate void OnTeloletEventHandler();
    public static event OnTeloletEventHandler onTelolet;

    private CarControl car;
    public static CarControl Car
    {
        get
        {
            if (_Instance == null)
            {
                return null;
            }
            return _Instance.car;
        }
    }

    public string crashName;
    private float lastHori;

    /// <summary>
    /// Sign of the steering input, 0 when there is none; compared with lastHori to decide whether a
    /// new drift starts.
    /// </summary>
    private float Direction
    {
        get
        {
            if (car.horizontalInput > 0f)
            {
                return 1;
            }
            else if (car.horizontalInput < 0f)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }

    private bool isBrake;
    private bool isDrift;
    private AudioSource engine;
    public Transform brake;

    private void Awake()
    {
        car = GetComponent<CarControl>();
        engine = GetComponent<AudioSource>();
        _Instance = this;
    }

    // Use this for initialization
    private void Start () {
        busID = PlayerPrefs.GetInt("Bus");
        // A locked saved bus falls back to bus 0, as in the garage and GameManager.
        if (!MemoryManager.Instance.IsUnlocked(busID))
        {
            busID = 0;
        }

        // PopulateStats indexes busStats by busID, so the fallback above must run first.
        PopulateStats();

        UIManager.GameState = eGameState.STATE_PLAYING;
        // A locked saved horn falls back to 0, then the index is shifted by one, so horn 0 plays
        // the clip "Tel_1" in Honking.
        teloletID = PlayerPrefs.GetInt("TeloletID", teloletID);
        if (!SaveLoad.data.klaksonUnlocked[teloletID])
        {
            teloletID = 0;
        }

        teloletID = teloletID + 1;
        
    }

    // Update is called once per frame
    private void Update () {
        // While paused nothing runs, pitch included; in STATE_OVER the car is held at speed 0 but
        // the rest still runs.
        if (UIManager.GameState == eGameState.STATE_PAUSE)
        {
            return;
        }
        if (UIManager.GameState == eGameState.STATE_OVER)
        {
            car.speed = 0;
        }
        // isBrake makes the brake sound start once when vertical input turns negative, and stop
        // with a 0.5 s fade followed by AfterBrake once input is no longer negative.
        if (!isBrake && car.verticalInput < 0f)
        {
            isBrake = true;
            AudioController.Play("Brake");
        }
        else if (isBrake && car.verticalInput >= 0f)
        {
            isBrake = false;
            AudioController.Stop("Brake", 0.5f);
            AudioController.Play("AfterBrake");
        }

        // A drift starts only above speed 70, outside a running drift, and when steering points
        // the other way from the last drift; lastHori starts at 0, so the first steer qualifies,
        // while steering the same way again does not.
        if (car.horizontalInput != 0f && car.Speed > 70 && !isDrift && lastHori != Direction)
        {
            StartCoroutine("Drifting");
        }

        // The drain is per frame, not per second: at 60 fps that is about 0.0108 per second, so 3
        // health lasts roughly 278 seconds.
        if (TutorialManager.FinishTut && health > 0f && GameManager.MODE == eGameMode.FUEL)
        {
            ReduceHealth(0.00018f);
        }
        var min_pitch = 0.75f;
        // Target pitch is Speed/33 clamped to 0.75..2.5, so Speed 66 gives 2 and Speed 10 gives
        // 0.75; the Lerp factor of deltaTime*10 eases toward it rather than jumping.
        engine.pitch = Mathf.Lerp(engine.pitch, Mathf.Clamp(car.Speed/33, min_pitch, 2.5f), Time.deltaTime * 10);
    }

    private void OnEnable()
    {
        // Sound setting 1 gives volume 0.6 and 0 mutes; the toggle handler is removed in OnDisable
        // so a disabled player ignores toggles.
        SetEngineVolume(PlayerPrefs.GetInt("Sound", 1));
        AudioManager.onAudioToggle += SetEngineVolume;
    }

    private void OnDisable()
    {
        AudioManager.onAudioToggle -= SetEngineVolume;
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.transform.CompareTag("Vehicle"))
        {
            // Each vehicle contact restarts the one-second timer that clears crashName.
            CancelInvoke("ResetCrash");
            ContactPoint contact = other.contacts[0];
            // In rush mode vehicle contacts never cost health or play crash sounds; they only slow
            // the car.
            if (GameManager.MODE != eGameMode.RUSH)
            {
                // In two-way mode a hit while the vehicle is at x > 0 takes all health, whatever
                // the speed.
                if (GameManager.MODE == eGameMode.TWO_WAY && other.transform.position.x > 0)
                {
                    ReduceHealth(maxHealth);
                }
                else
                {
                    // Below speed 55, or when hitting the same named vehicle again before
                    // crashName is cleared, only the scratch sound plays and no health is lost.
                    if (car.Speed > 55f && crashName != other.transform.name)
                    {
                        crashName = other.transform.name;
                        // A vehicle whose name contains "Pertamina", or any hit at health 1 or
                        // less, takes all health; otherwise one point is lost.
                        if (crashName.Contains("Pertamina") || health <= 1f)
                        {
                            AudioController.Play("Explode");
                            ReduceHealth(maxHealth);
                        }
                        else
                        {
                            AudioController.Play("Crash");
                            healthAnim.Play("Shaking");
                            ReduceHealth(1f);
                        }
                    }
                    else
                    {
                        AudioController.Play("Scratch");
                    }
                }
            }
            // Only contacts[0] decides: a normal of exactly x 0 and z -1 halves speed, any
            // sideways component cuts it by 20%, and other normals leave it unchanged.
            if (contact.normal.x == 0f && contact.normal.z == -1f)
            {
                car.speed *= 0.5f;
            }
            else if (contact.normal.x != 0f)
            {
                car.speed *= 0.8f;
            }
            // crashName clears one second after the latest contact, so the same vehicle can cost
            // health again after that.
            Invoke("ResetCrash", 1f);
        }
        else if (other.transform.CompareTag("Separator"))
        {
            AudioController.Play("BorderCrash");
        }
    }

    private void PopulateStats()
    {
        BusUpgrade stats = SaveLoad.data.busStats[busID];
		// Each upgrade level indexes BalancingLibrary's tables; the BusBody preference set to 1
		// adds one point, so a strength value of 3 gives 4.
		int startHealth = PlayerPrefs.GetInt("BusBody",0) == 1 ? (int)BalancingLibrary.Instance.strValue[stats.str]+1 : (int)BalancingLibrary.Instance.strValue[stats.str];
        maxHealth = health = startHealth;
        car.maxSpeed = (int)BalancingLibrary.Instance.spdValue[stats.spd];
        car.driftSpeed = BalancingLibrary.Instance.handlValue[stats.hnd];
        car.brakePower = BalancingLibrary.Instance.brkValue[stats.brk];
    }

    public void ReduceHealth(float i = 1)
    {
        // Health is clamped to 0..maxHealth before the bar updates; with maxHealth 4, three hits
        // of 1 leave 1, a fill of 0.25, which starts Blinking.
        health = Mathf.Clamp(health - i, 0, maxHealth);
        float fillAmount = health / maxHealth;
        healthBar.fillAmount = fillAmount;
        if (health <= 0f)
        {
            engine.Stop();
            UIManager.GameState = eGameState.STATE_OVER;
            GameManager.GameOver();
            return;
        }

        if (fillAmount <= 0.25f)
        {
            healthAnim.Play("Blinking");
        }
    }

    public void RefillHealth(float i = 0.2f)
    {
        healthAnim.Play("Refill");
        health = Mathf.Clamp(health + i, 0, maxHealth);
        float fillAmount = health / maxHealth;
        healthBar.fillAmount = fillAmount;
    }

    public void Honking()
    {
        // Any horn still playing is cut at once so horns do not overlap.
        AudioController.StopCategory("Telolet", 0);
        AudioController.Play("Tel_" + teloletID);
        if (onTelolet != null)
        {
            onTelolet();
        }

        if (KidManager.Instance.groups.Count > 0)
        {
            // Only the first group in KidManager's list is checked; it must be 5 to 200 units
            // ahead along z and not yet happy.
            float dist = KidManager.Instance.groups[0].transform.position.z - transform.position.z;    
            if (dist > 5 && dist < 200 && !KidManager.Instance.groups[0].isHappy)
            {
                // UpdateTelolet counts the honk only above ScoreManager's speed threshold, and the
                // group reacts only then.
                bool successRead = ScoreManager.UpdateTelolet(1);
                if (successRead)
                {
                    KidManager.Instance.groups[0].Action();
                }
            }
        }
    }

    /// <summary>
    /// Holds isDrift for 0.5 s so Update starts no new drift meanwhile, and fades the brake sound
    /// over 0.3 s at the end.
    /// </summary>
    private IEnumerator Drifting()
    {
        isDrift = true;
        if (car.horizontalInput > 0f)
        {
            lastHori = 1f;
        }
        else
        {
            lastHori = -1f;
        }
        AudioController.Play("Brake", 0.5f, 0f, 0f);
        yield return new WaitForSeconds(0.5f);
        AudioController.Stop("Brake", 0.3f);
        isDrift = false;
    }

    private void ResetCrash()
    {
        crashName = string.Empty;
    }

    private void SetEngineVolume(int v)
    {
        engine.volume = 0.6f*v;
    }
}
