/*
 * Drives the in-game HUD. Each frame it copies the pressed gas, brake and steering widgets into
 * the player car's inputs and switches the brake lamps, and in timed runs a fixed-step countdown
 * ends the game. When the game-over event fires, it fills the results labels, sends an analytics
 * event, stores the highscore for the mode and banks the coins. It then shows either the rating
 * popup or the game-over popup, which may carry a double-coin offer. ToggleControl must run before
 * Update reads gas and brake, because it picks which widgets those fields point to; counters in
 * PlayerPrefs pace the popups across sessions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VeltaRo;
using UnityEngine.Analytics;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one other classes reach.
    /// </summary>
    public static UIManager Instance;
    /// <summary>
    /// Seconds left in a timed run; FixedUpdate also divides by the literal 90 for the fill, so a
    /// new start value needs both changed.
    /// </summary>
    private float timer = 90;

    public UIInput gasInput, brakeInput;
    public UIInput gasInput2, brakeInput2;
    public UIInput leftInput, rightInput;
    /// <summary>
    /// The active pair, set by ToggleControl to either the first or the second gas/brake set.
    /// </summary>
    public UIInput gas, brake;
    public GameObject gameoverPopup, ratePopup, doubleOffer, newHighscore, touchInput, accelInput;
    public Button garageButton, laterButton, doubleButton, cancelOfferButton;
    /// <summary>
    /// Shared with other classes; Update and FixedUpdate both stop reacting once it is over or
    /// paused.
    /// </summary>
    public static eGameState GameState;
    private bool gameOver;
    public Image barrelImage, timerImage;

    public Text interstitialLabel, unityAdsLabel;
    public Text oppositeLabel, oppositeScoreLabel, oppositeMoneyLabel, bonusCoinLabel, doubleCoinBeforeLabel, doubleCoinAfterLabel,
                timingLabel, shareLabel, totalScoreLabel, distanceLabel, durationLabel, teloletLabel, distanceMoneyLabel,
                durationMoneyLabel, teloletMoneyLabel, totalMoneyLabel;

    /// <summary>
    /// Only the x component is used, as the tilt steering value.
    /// </summary>
    private Vector3 accelerometerInput;
    public Text accelerometerDebug;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ToggleControl();
    }

    void Update()
    {
        if (PlayerController.Car == null) return;
        if (UIManager.GameState == eGameState.STATE_OVER || UIManager.GameState == eGameState.STATE_PAUSE) return;
        // Gas is written first so a pressed brake overwrites it: with brake.value 0.6 the car gets
        // -0.6 whatever the gas reads.
        PlayerController.Car.verticalInput = gas.value;
        if (brake.isPressed) 
        {
            PlayerController.Car.verticalInput = -brake.value;
            // The left lamp's state stands for both lamps, so SetActive runs only when the state
            // changes.
            if (!PlayerController.Car.brakeLampLeft.activeSelf)
            {
                PlayerController.Car.brakeLampLeft.SetActive(true);
                PlayerController.Car.brakeLampRight.SetActive(true);
            }
        }
        
        else if(PlayerController.Car.brakeLampLeft.activeSelf)
        {
            PlayerController.Car.brakeLampLeft.SetActive(false);
            PlayerController.Car.brakeLampRight.SetActive(false);
        }

        if (PlayerPrefs.GetInt("Steer", 0) == 1)
        {
            // Tilt is tripled and clamped to [-1, 1]: an acceleration.x of 0.2 gives 0.6, and 0.5
            // gives 1.5, clamped to 1.
            accelerometerInput.x = Mathf.Clamp(Input.acceleration.x * 3, -1, 1);
            // Dead zone, so a scaled value of magnitude 0.1 or less (raw tilt up to about 0.033)
            // steers nothing.
            accelerometerInput.x = Mathf.Abs(accelerometerInput.x) > 0.1f ? accelerometerInput.x : 0f;
            PlayerController.Car.horizontalInput = accelerometerInput.x;
        }
        else
        {
            if (leftInput.isPressed) PlayerController.Car.horizontalInput = -leftInput.value;
            else if (rightInput.isPressed) PlayerController.Car.horizontalInput = rightInput.value;
            else
            {
                // With neither widget pressed, the sign of the last steering value picks which
                // released widget keeps feeding horizontalInput.
                if (PlayerController.Car.horizontalInput >= 0)
                    PlayerController.Car.horizontalInput = rightInput.value;
                else
                    PlayerController.Car.horizontalInput = -leftInput.value;
            }
        }
    }

    private void FixedUpdate()
    {
        // The countdown runs only in RUSH mode and only after the tutorial is finished.
        if (TutorialManager.FinishTut && GameManager.MODE == eGameMode.RUSH)
        {
            if (UIManager.GameState == eGameState.STATE_PLAYING && timer > 0)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step. The fill is the
                // fraction left: 45 seconds shows half the bar.
                timer -= Time.deltaTime;
                timerImage.fillAmount = timer / 90;
                if (timer <= 0)
                {
                    // The state is set to over before the game-over call, so Update stops steering
                    // the car; the timer > 0 guard keeps this from running twice.
                    UIManager.GameState = eGameState.STATE_OVER;
                    GameManager.GameOver();
                }
            }
        }
    }

    private void OnEnable()
    {
        AdMobController._instance.HideAds();
        // Subscriptions made here are removed in OnDisable, so a disabled HUD gets no game-over or
        // reward callbacks.
        GameManager.OnGameOver += GameOver;
        
        UnityAdsManager.videoFinish += GiveDouble;
        // The double button is handed to the ads manager. A click shows a rewarded ad, and its
        // videoFinish event then calls GiveDouble.
        UnityAdsManager.adsBtn = doubleButton;
        UnityAdsManager.adsBtn.onClick.AddListener(() =>
        {
            UnityAdsManager.Instance.ShowRewardedAd();
        });
    }

    private void OnDisable()
    {
        GameManager.OnGameOver -= GameOver;
        
        UnityAdsManager.videoFinish -= GiveDouble;
        // This clears every listener on the button, not only the one added in OnEnable.
        UnityAdsManager.adsBtn.onClick.RemoveAllListeners();
    }

    public void ToggleHonk(bool honk)
    {
        if (honk) PlayerController._Instance.Honking();
    }

    public void SetPause()
    {
        UIManager.GameState = eGameState.STATE_PAUSE;
        AdMobController._instance.ShowAds();
    }

    public void Resume()
    {
        AdMobController._instance.HideAds();
        StartCoroutine("Resuming");
    }

    IEnumerator Resuming()
    {
        timingLabel.transform.parent.gameObject.SetActive(true);
        timingLabel.text = "3";
        yield return new WaitForSeconds(1);
        timingLabel.text = "2";
        yield return new WaitForSeconds(1);
        timingLabel.text = "1";
        yield return new WaitForSeconds(1);
        timingLabel.text = "GO!";
        // Play resumes at "GO!", half a second before the countdown panel hides.
        UIManager.GameState = eGameState.STATE_PLAYING;
        yield return new WaitForSeconds(0.5f);
        timingLabel.transform.parent.gameObject.SetActive(false);

    }

    void GiveDouble()
    {
        // The labels show doubled values, but only the base sum is credited again, because
        // GameOver already banked it once. A base of 120 becomes 240 in total, matching the label.
        int distanceMoney = ScoreManager.DistanceMoney * 2;
        int durationMoney = ScoreManager.DurationMoney * 2;
        int teloletMoney = ScoreManager.TeloletMoney * 2;
        int bonusCoin = ScoreManager.BonusCoin * 2;
        // Opposite-lane money counts only in TWO_WAY mode; in other modes it is zero.
        int opposite = GameManager.MODE == eGameMode.TWO_WAY ? ScoreManager.OppositeMoney * 2 : 0;

        Debug.Log("GiveDouble");
        distanceMoneyLabel.text = distanceMoney.ToString();
        durationMoneyLabel.text = durationMoney.ToString();
        teloletMoneyLabel.text = teloletMoney.ToString();
        bonusCoinLabel.text = bonusCoin.ToString();
        oppositeMoneyLabel.text = opposite.ToString();
        int result = distanceMoney + durationMoney + teloletMoney + bonusCoin + opposite;
        totalMoneyLabel.text = result.ToString();

        MemoryManager.Instance.GetMoney(ScoreManager.DistanceMoney + ScoreManager.DurationMoney + ScoreManager.TeloletMoney + ScoreManager.BonusCoin + (GameManager.MODE == eGameMode.TWO_WAY ? ScoreManager.OppositeMoney : 0));
    }

    void GameOver()
    {
        gameOver = true;
        // The F2 format shows two decimals, e.g. 3.14159 shows as 3.14.
        distanceLabel.text = ScoreManager.Distance.ToString("F2");
        durationLabel.text = ScoreManager.Duration.ToString("F2");
        teloletLabel.text = ScoreManager.Telolet.ToString();
        if (GameManager.MODE == eGameMode.TWO_WAY)
        {
            oppositeLabel.gameObject.SetActive(true);
            oppositeScoreLabel.gameObject.SetActive(true);
            oppositeScoreLabel.text = ScoreManager.OppositeDistance.ToString("F2");
            oppositeMoneyLabel.transform.parent.gameObject.SetActive(true);
            oppositeMoneyLabel.text = ScoreManager.OppositeMoney.ToString();
        }

        int distanceMoney = ScoreManager.DistanceMoney;
        int durationMoney = ScoreManager.DurationMoney;
        int teloletMoney = ScoreManager.TeloletMoney;
        distanceMoneyLabel.text = distanceMoney.ToString();
        durationMoneyLabel.text = durationMoney.ToString();
        teloletMoneyLabel.text = teloletMoney.ToString();
        bonusCoinLabel.text = ScoreManager.BonusCoin.ToString();
        int opposite = GameManager.MODE == eGameMode.TWO_WAY ? ScoreManager.OppositeMoney : 0;
        int result = distanceMoney + durationMoney + teloletMoney + opposite + ScoreManager.BonusCoin;
        // The "before" and "after" labels set up the double offer: a result of 150 shows 150 and
        // 300.
        doubleCoinBeforeLabel.text = totalMoneyLabel.text = result.ToString();
        doubleCoinAfterLabel.text = (result * 2).ToString();

        string coinEvent = string.Empty;
        // The total is put into a range for analytics. 250 falls in "200-349", and exactly 1000
        // falls in ">1000".
        if (result < 100) coinEvent = "0-99";
        else if (result < 200) coinEvent = "100-199";
        else if (result < 350) coinEvent = "200-349";
        else if (result < 500) coinEvent = "350-499";
        else if (result < 1000) coinEvent = "500-999";
        else coinEvent = ">1000";
        Analytics.CustomEvent("GameOver", new Dictionary<string, object>
        {
            { "Mode", GameManager.MODE.ToString() }, { "Coins", coinEvent }
        });

        Debug.Log(GameManager.MODE.ToString() + " " + coinEvent);

        int totalScore = ScoreManager.TotalScore;
        totalScoreLabel.text = totalScore.ToString();
        shareLabel.text = "DISTANCE: " + ScoreManager.Distance.ToString("F2") + " KM\n" + "HIGHSPEED: " + ScoreManager.Duration.ToString("F2") + " SEC\n" + ScoreManager.Telolet + " Telolet";
        // Each mode has its own highscore key, and only a strictly higher score replaces it and
        // shows the badge.
        if (GameManager.MODE == eGameMode.FUEL && totalScore > PlayerPrefs.GetInt("Highscore", 0))
        {
            newHighscore.SetActive(true);
            PlayerPrefs.SetInt("Highscore", totalScore);
        }
        else if (GameManager.MODE == eGameMode.RUSH && totalScore > PlayerPrefs.GetInt("HighscoreRush", 0))
        {
            newHighscore.SetActive(true);
            PlayerPrefs.SetInt("HighscoreRush", totalScore);
        }
        else if (GameManager.MODE == eGameMode.TWO_WAY && totalScore > PlayerPrefs.GetInt("HighscoreTwo", 0))
        {
            newHighscore.SetActive(true);
            PlayerPrefs.SetInt("HighscoreTwo", totalScore);
        }
        // The base coins are banked once here, whatever popup follows.
        MemoryManager.Instance.GetMoney(result);

        // The counter starts at 3 and drops on every game over. At 0 the rating popup appears and
        // the counter resets to 5, so it first shows on the third game over and then every fifth,
        // until the player rates or declines.
        int rating = PlayerPrefs.GetInt("Rate", 3);
        rating -= 1;
        if (!PlayerPrefs.HasKey("GiveRateRelease") && rating <= 0)
        {
            // The Android back button is mapped to the "later" button while the rating popup is
            // open.
            AndroidBackButtonHandler.ActionButton = laterButton;
            // This branch skips the game-over popup; GiveRate and NeverRate open it afterwards.
            ratePopup.SetActive(true);
            rating = 5;
        }
        else
        {
            // The counter defaults to 2 and drops only when a rewarded ad is available. At 0 the
            // offer shows and the counter resets, so with ads always ready the offer appears on
            // every second eligible game over.
            int doubleCount = PlayerPrefs.GetInt("DoubleOffer", 2);
            if (UnityAdsManager.IsAvailable) doubleCount -= 1;
            unityAdsLabel.text = "Unity Ads Count: " + doubleCount + " isAvailable: " + UnityAdsManager.IsAvailable;
            if (UnityAdsManager.IsAvailable && doubleCount == 0)
            {
                doubleCount = 2;
                AndroidBackButtonHandler.ActionButton = cancelOfferButton;
                doubleOffer.SetActive(true);
            }
            else AndroidBackButtonHandler.ActionButton = garageButton;
            // Saved in both cases, so an unavailable ad leaves the count unchanged for the next
            // game.
            PlayerPrefs.SetInt("DoubleOffer", doubleCount);
            ActivateGameOverPopup();
        }
        // Written after both branches so the decremented or reset value persists.
        PlayerPrefs.SetInt("Rate", rating);
    }

    public void ActivateGameOverPopup()
    {
        // The interstitial counter is updated before the banner ads are shown.
        AdMobController._instance.CountIntertitial();
        AdMobController._instance.ShowAds();
        gameoverPopup.SetActive(true);
    }

    public void GiveRate()
    {
        // Setting this key stops the rating popup from ever appearing again; NeverRate sets it
        // too.
        PlayerPrefs.SetInt("GiveRateRelease", 1);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.Daltario.Telolet");
        ActivateGameOverPopup();
    }

    public void NeverRate()
    {
        ActivateGameOverPopup();
        PlayerPrefs.SetInt("GiveRateRelease", 1);
    }

    public void SetUI(eGameMode mode)
    {
        // Each mode shows either the health bar or the timer, but only once that mode's tutorial
        // key exists; otherwise visibility is left as it is. The default branch covers TWO_WAY and
        // any other mode.
        switch (mode)
        {
            case eGameMode.FUEL:
                if (PlayerPrefs.HasKey("FinishTut"))
                {
                    PlayerController._Instance.healthBar.transform.parent.gameObject.SetActive(true);
                    timerImage.transform.parent.gameObject.SetActive(false);
                }
                break;
            case eGameMode.RUSH:
                if (PlayerPrefs.HasKey("FinishTimerTut"))
                {
                    PlayerController._Instance.healthBar.transform.parent.gameObject.SetActive(false);
                    timerImage.transform.parent.gameObject.SetActive(true);
                }
                break;
            default:
                if (PlayerPrefs.HasKey("FinishTwoTut"))
                {
                    PlayerController._Instance.healthBar.transform.parent.gameObject.SetActive(true);
                    timerImage.transform.parent.gameObject.SetActive(false);
                }
                break;

        }
    }

    public void ToggleControl()
    {
        // Tilt steering shows the accelerometer layout and routes gas and brake to the second
        // widget pair, which sits inside that layout.
        if (PlayerPrefs.GetInt("Steer",0) == 1)
        {
            accelInput.SetActive(true);
            touchInput.SetActive(false);
            gas = gasInput2;
            brake = brakeInput2;
        }
        else
        {
            accelInput.SetActive(false);
            touchInput.SetActive(true);
            gas = gasInput;
            brake = brakeInput;
        }
    }
}
