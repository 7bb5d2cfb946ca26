/*
 * Sets its Text from localizedText for the current language on enable and again on each change, so
 * it needs an entry for each language index.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
    Text label;
    public string[] localizedText;

    void Awake()
    {
        label = GetComponent<Text>();
    }

    void OnEnable()
    {
        SetText(LocalizationManager.Localization);
        LocalizationManager.onLocalizationChanged += SetText;
    }

    void OnDisable()
    {
        LocalizationManager.onLocalizationChanged -= SetText;
    }

    public void SetText(int index)
    {
        label.text = localizedText[index];
    }
}
