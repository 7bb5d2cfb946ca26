/*
 * Accumulates the run's distance, distance beyond x = 1 in two-way mode, time at high speed, top
 * speed and successful honks, and turns them into coins and score through static properties.
 * Update counts only while playing with a car present and the tutorial finished. All statics go
 * through _Instance, which Awake sets, so they need a ScoreManager in the scene. On game over, if
 * the player was logged in to Google Play Games when this component was enabled, UpdateGPGS
 * reports achievements and leaderboards.
 */
using UnityEngine;
using VeltaRo;

public class ScoreManager : MonoBehaviour {

    /// <summary>
    /// Replaced by each Awake without a duplicate check; the last ScoreManager to wake serves the
    /// statics.
    /// </summary>
    private static ScoreManager _Instance;

    private float distance;
    private float oppositeDistance;

    /// <summary>
    /// highestSpeed changes only while speed is at or above highspeedThreshold.
    /// </summary>
    public float highestSpeed;
    public float highspeedThreshold;
    private float highSpeedDuration;

    /// <summary>
    /// Honks count only when car speed is strictly above this.
    /// </summary>
    public int teloletSpeedThreshold;
    private int successTelolet;

    private int bonusCoin;

    public static int BonusCoin
    {
        get
        {
            return _Instance.bonusCoin;
        }
        set
        {
            _Instance.bonusCoin = value;
        }
    }
    public static float Distance
    {
        get { return _Instance.distance; }
    }

    public static float OppositeDistance
    {
        get { return _Instance.oppositeDistance; }
    }

    public static float Duration
    {
        get { return _Instance.highSpeedDuration; }
    }

    public static int Telolet
    {
        get { return _Instance.successTelolet; }
        set { _Instance.successTelolet = value; }
    }

    public static int DistanceMoney
    {
        get
        {
            // Coins are distance divided by a per-mode step, times 3, doubled with the multiplier.
            // Steps are fuel 0.25, two-way 0.5, other modes 0.12. For example, fuel at distance
            // 1.0 gives 12, or 24 doubled.
            float minDistance = (GameManager.MODE == eGameMode.FUEL) ? 0.25f : 0.12f;
            if (GameManager.MODE == eGameMode.TWO_WAY)
            {
                minDistance = 0.5f;
            }

            int money = 3;

            return ((int)(Distance / minDistance * money)) * ((SaveLoad.data.multiPlier2X) ? 2 : 1);
        }
    }

    public static int OppositeMoney
    {
        get
        {
            // Opposite distance times 100 before truncation: 0.37 gives 37, or 74 with the
            // multiplier.
            return (int)((OppositeDistance*100) * (SaveLoad.data.multiPlier2X ? 2 : 1));
        }
    }

    public static int DurationMoney
    {
        get
        {
            // Seconds of high speed per coin: fuel 3, two-way 5, other modes 1.2. For example,
            // 7.5 s in fuel gives 2.
            float minDuration = (GameManager.MODE == eGameMode.FUEL) ? 3f : 1.2f;
            if (GameManager.MODE == eGameMode.TWO_WAY)
            {
                minDuration = 5f;
            }
            return ((int)(Duration / minDuration)) * ((SaveLoad.data.multiPlier2X) ? 2 : 1);
        }
    }

    public static int TeloletMoney
    {
        get
        {
            // 8 coins per counted honk: 5 honks give 40, or 80 doubled.
            return (Telolet * 8)*((SaveLoad.data.multiPlier2X) ? 2 : 1);
        }
    }

    public static int DistanceScore
    {
        get
        {
            // Each score truncates to int: distance 2.5 gives 75, 7.5 s at high speed gives 75, 3
            // honks give 300 and opposite distance 0.4 gives 80.
            return (int)(Distance*30);
        }
    }

    public static int DurationScore
    {
        get
        {
            return (int)(Duration*10);
        }
    }

    public static int OppositeScore
    {
        get
        {
            return (int)(OppositeDistance*200);
        }
    }

    public static int TeloletScore
    {
        get
        {
            return Telolet * 100;
        }
    }

    public static int TotalScore
    {
        // Opposite score is added only in two-way mode.
        get { return DistanceScore + DurationScore + TeloletScore + (GameManager.MODE == eGameMode.TWO_WAY ? OppositeScore : 0);  }
    }

	// Use this for initialization
	private void Awake () {
        _Instance = this;
    }

    private void Update()
    {
        // This early exit freezes every counter during game over, pause, the tutorial and while no
        // car exists.
        if (UIManager.GameState == eGameState.STATE_OVER || PlayerController.Car == null || UIManager.GameState == eGameState.STATE_PAUSE || !TutorialManager.FinishTut)
        {
            return;
        }

        // Distance grows by Speed × deltaTime / 3000, so speed 60 held for 50 s adds 1.0.
        distance += (Time.deltaTime / 3000f * PlayerController.Car.Speed);
        if (GameManager.MODE == eGameMode.TWO_WAY)
        {
            // Opposite distance counts only beyond x = 1, and the same travel also counts in total
            // distance.
            if (PlayerController.Car.transform.position.x > 1f)
            {
                oppositeDistance += (Time.deltaTime / 3000f * PlayerController.Car.Speed);
            }
        }

        if (PlayerController.Car.Speed >= highspeedThreshold)
        {
            highSpeedDuration += Time.deltaTime;
            if (highestSpeed < PlayerController.Car.speed)
            {
                highestSpeed = PlayerController.Car.speed;
            }
        }
    }

    /// <summary>
    /// Login state is read once per enable; logging in later does not subscribe until the next
    /// OnEnable, and unsubscribing in OnDisable is harmless when nothing was added.
    /// </summary>
    private void OnEnable()
    {
        if (GooglePlayGameServices.LoggedIn)
        {
            GameManager.OnGameOver += UpdateGPGS;
        }
    }

    private void OnDisable()
    {
        GameManager.OnGameOver -= UpdateGPGS;
    }

    public static bool UpdateTelolet(int value)
    {
        // Reads PlayerController.Car without a null check, so a player must exist; the return
        // value tells the caller whether the honk counted.
        if(PlayerController.Car.Speed > _Instance.teloletSpeedThreshold) {
            Telolet += value;
            return true;
        }
        return false;
    }

    private void UpdateGPGS()
    {
        // Thresholds are cumulative: a top speed of 95 unlocks both 80 and 90.
        if (highestSpeed >= 80f)
        {
            GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_SPEED_80");
        }
        if (highestSpeed >= 90f)
        {
            GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_SPEED_90");
        }
        if (highestSpeed >= 100f)
        {
            GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_SPEED_100");
        }
        // Each game over adds this run's honk count to all three.
        GooglePlayGameServices.IncrementAchievement("ACHIEVEMENT_TELOLET_A", Telolet);
        GooglePlayGameServices.IncrementAchievement("ACHIEVEMENT_TELOLET_B", Telolet);
        GooglePlayGameServices.IncrementAchievement("ACHIEVEMENT_TELOLET_C", Telolet);

        // successTelolet is the field behind Telolet, so 60 honks add 60 to both the 25 and the 50
        // achievement.
        if (successTelolet >= 25)
        {
            GooglePlayGameServices.IncrementAchievement("ACHIEVEMENT_TELOLET_25", Telolet);
        }
        if (successTelolet >= 50)
        {
            GooglePlayGameServices.IncrementAchievement("ACHIEVEMENT_TELOLET_50", Telolet);
        }
        if (successTelolet >= 100)
        {
            GooglePlayGameServices.IncrementAchievement("ACHIEVEMENT_TELOLET_100", Telolet);
        }
        // Likewise a total of 6000 adds 6000 to both the 1000 and the 5000 achievement.
        if (TotalScore >= 1000)
        {
            GooglePlayGameServices.IncrementAchievement("ACHIEVEMENT_SCORE_1000", TotalScore);
        }
        if (TotalScore >= 5000)
        {
            GooglePlayGameServices.IncrementAchievement("ACHIEVEMENT_SCORE_5000", TotalScore);
        }
        if (TotalScore >= 10000)
        {
            GooglePlayGameServices.IncrementAchievement("ACHIEVEMENT_SCORE_10000", TotalScore);
        }
        if (TotalScore >= 15000)
        {
            GooglePlayGameServices.IncrementAchievement("ACHIEVEMENT_SCORE_15000", TotalScore);
        }

        // Distance is truncated to int. Any mode other than fuel and rush reports to the two-way
        // board.
        GooglePlayGameServices.ReportScore("LEADERBOARD_TELOLET", Telolet);
        GooglePlayGameServices.ReportScore("LEADERBOARD_DISTANCE", (int)Distance);
        if (GameManager.MODE == eGameMode.FUEL)
        {
            GooglePlayGameServices.ReportScore("LEADERBOARD_STORY", TotalScore);
        }
        else if (GameManager.MODE == eGameMode.RUSH)
        {
            GooglePlayGameServices.ReportScore("LEADERBOARD_RUSH", TotalScore);
        }
        else
        {
            GooglePlayGameServices.ReportScore("LEADERBOARD_TWO_WAY", TotalScore);
        }
    }
}
