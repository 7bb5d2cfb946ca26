/*
 * Keeps one persistent object that schedules a repeating local notification with id 4 when the app
 * loses focus or quits, and cancels that id when focus returns. Its text depends on the language
 * setting.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour {

    public static NotificationManager Instance;

    private void Awake()
    {
        // A second copy, from a reloaded scene, destroys itself so the first instance keeps
        // handling focus events.
        if (Instance != null && Instance != this)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        Instance = this;

        // The object is detached from its parent first because DontDestroyOnLoad works only on
        // root objects.
        this.transform.parent = null;
        DontDestroyOnLoad(this.gameObject);
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            LocalNotification.CancelNotification(4);
        }
        else
        {
            SetNotification();
        }
    }

    private void OnApplicationQuit()
    {
        SetNotification();
    }

    private void SetNotification()
    {
        int language = LocalizationManager.Localization;
        // Localization value 1 selects the first text; any other value selects the English one.
        string message = (language == 1) ? "Anak-anak minta telolet tuh Om, yuk bunyikan teloletnya sekarang!" : "The kids are waiting for your telolet. Let's give it to them now!";
        // The id 4 is the same one CancelNotification uses in OnApplicationFocus, so returning to
        // the app removes what was scheduled here.
        LocalNotification.SendRepeatingNotification(4, 7200, 7200, "Om telolet om!!!", message, 
            new Color32(0xff, 0x44, 0x44, 255),
            true, true, true, string.Empty);
    }
}
