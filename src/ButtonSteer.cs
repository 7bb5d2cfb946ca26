/*
 * Cycles the stored Steer setting on each click and labels it in the current language. English
 * uses steerMethod; any other index uses steerMethodInd.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSteer : MonoBehaviour
{
    private Button btn;
    public Text steerLabel;
    private int id;
    public string[] steerMethod = new string[] { "TOUCH", "TILT" };
    public string[] steerMethodInd = new string[] { "TOMBOL", "TILT" };

    private void Awake()
    {
        btn = GetComponent<Button>();
        // The label is set once in Awake from the stored setting, so it is right before the first
        // click.
        string str = LocalizationManager.Localization == 0 ? steerMethod[PlayerPrefs.GetInt("Steer", 0)] : steerMethodInd[PlayerPrefs.GetInt("Steer", 0)];
        steerLabel.text = str;
    }

    private void OnEnable()
    {
        btn.onClick.AddListener(() =>
        {
            AudioController.Play("BtnClick");
            ToggleControl();
        });
        LocalizationManager.onLocalizationChanged += SetText;
    }

    private void OnDisable()
    {
        btn.onClick.RemoveAllListeners();
        LocalizationManager.onLocalizationChanged -= SetText;
    }

    private void ToggleControl()
    {
        int num = PlayerPrefs.GetInt("Steer", 0);
        // With two methods, 0 becomes 1 and 1 wraps to 0. steerMethodInd must be at least as long
        // as steerMethod.
        num = (num + 1) % steerMethod.Length;
        PlayerPrefs.SetInt("Steer", num);
        string str = LocalizationManager.Localization == 0 ? steerMethod[num] : steerMethodInd[num];
        steerLabel.text = str;
    }

    public void SetText(int id)
    {
        // id is the new language index from the event, while the steer choice is still read from
        // PlayerPrefs.
        string str = id == 0 ? steerMethod[PlayerPrefs.GetInt("Steer", 0)] : steerMethodInd[PlayerPrefs.GetInt("Steer", 0)];
        steerLabel.text = str;
    }
}
