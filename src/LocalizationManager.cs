/*
 * Stores the language index in PlayerPrefs and notifies listeners when it changes. Toggling cycles
 * between indices 0 and 1.
 */
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    public static int Localization
    {
        // With no saved value, index 1 is used rather than English.
        get { return PlayerPrefs.GetInt("Localization", 1); }

        set { PlayerPrefs.SetInt("Localization", value); }
    }

    public delegate void ChangeLocalizationEventListener(int index);
public static event ChangeLocalizationEventListener onLocalizationChanged;

    public void SetLocalization(int index)
    {
        Localization = index;

        if(onLocalizationChanged != null)
        onLocalizationChanged(index);
    }

    public void ToggleLocalization()
    {
        int localIndex = Localization;
        // Example: 1 becomes 0 and 0 becomes 1.
        localIndex = (localIndex + 1) % 2;
        SetLocalization(localIndex);
    }
}

/// <summary>
/// Language indices, as LocalizationManager.Localization stores them.
/// </summary>
public static class Languages
{
    public const int ENGLISH = 0;
}
