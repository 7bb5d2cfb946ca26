/*
 * Shows the sprite for the current language on enable, then swaps it whenever the language
 * changes. langSprite is indexed by language index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLocalization : MonoBehaviour
{
    public Image langImg;
    public Sprite[] langSprite;

    void OnEnable()
    {
        SetImage(LocalizationManager.Localization);
        LocalizationManager.onLocalizationChanged += SetImage;
    }

    void OnDisable()
    {
        LocalizationManager.onLocalizationChanged -= SetImage;
    }

    private void SetImage(int id)
    {
        langImg.sprite = langSprite[id];
    }
}
