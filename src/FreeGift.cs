/*
 * Free coin gift on a 3-hour timer. Start loads the last redeem time, and a once-per-second timer
 * shows the countdown until the gift is ready, then enables the button and stops itself.
 * RedeemGift pays out, saves the time, schedules a local notification and restarts the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeGift : MonoBehaviour
{
    System.DateTime lastGift;
    System.TimeSpan gift = new System.TimeSpan(3, 0, 0); // every 3 hours
    public Text countDown;
    public Button giftBtn;
    public GameObject notif;

    private string[] localizedText = new string[] { "REDEEM", "AMBIL" };
    private string[] localizedTitle = new string[] { "Free coin are waiting for you.", "Koin gratis menunggumu." };
    private string[] localizedMessage = new string[] { "Your free coin are available, redeem now!", "Ambil koin gratis untukmu sekarang!" };

    public GameObject bonusCoinAnimation;

    public int coinAmount;

    // Start is called before the first frame update
    void Start()
    {
        // With no saved time, lastGift keeps its default, so the first tick finds far more than 3
        // hours passed and offers the gift.
        if(PlayerPrefs.HasKey("FreeGift"))
        {
            lastGift = System.DateTime.Parse(PlayerPrefs.GetString("FreeGift"));
        }
        else
        {
            ToggleFreeGift(true);
        }
    }

    void OnEnable()
    {
        // The first tick runs immediately, then every second while the object is enabled.
        InvokeRepeating("CalculateTime", 0f, 1f);
    }

    void OnDisable()
    {
        CancelInvoke("CalculateTime");
    }

    void ToggleFreeGift(bool b)
    {
        giftBtn.interactable = b;
        notif.SetActive(b);
    }

    public void RedeemGift()
    {
        UIMenuManager.Instance.GetCoin(coinAmount);
        lastGift = System.DateTime.Now;
        PlayerPrefs.SetString("FreeGift", lastGift.ToString());
        ToggleFreeGift(false);
        // The notification fires after gift.TotalSeconds, which is 10800 seconds, using the title
        // and message for the current language.
        LocalNotification.SendNotification(0, (long)gift.TotalSeconds, localizedTitle[LocalizationManager.Localization], localizedMessage[LocalizationManager.Localization], new Color32(255, 68, 68, 255), true, true, true, string.Empty, LocalNotification.NotificationExecuteMode.Inexact);
        // This restarts the timer, which stopped itself once the gift became ready.
        InvokeRepeating("CalculateTime", 0f, 1f);
        bonusCoinAnimation.SetActive(true);
    }

    private void CalculateTime()
    {
        // every 3 hours
        var now = System.DateTime.Now;
        var prev = now - lastGift;
        var spend = gift - prev;
        // Example: redeemed 1 h 20 min ago, so spend is 1:40:00 and the label shows 01:40:00.
        if (spend.TotalSeconds <= 0)
        {
            countDown.text = localizedText[LocalizationManager.Localization];
            ToggleFreeGift(true);
            CancelInvoke("CalculateTime");
        }
        else
        {
            // If the clock goes back before lastGift, spend grows past 3 hours; each part is
            // clamped before formatting.
            countDown.text =
            string.Format("{0:00}:{1:00}:{2:00}", Mathf.Clamp(spend.Hours, 0, 23), Mathf.Clamp(spend.Minutes, 0, 59), Mathf.Clamp(spend.Seconds, 0, 59));
        }
    }
}
