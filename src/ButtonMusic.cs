/*
 * Music toggle button: each click flips music in AudioManager, plays a click, and redraws the icon
 * from the stored Music setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMusic : MonoBehaviour
{
    private Button btn;
    public Image musicImg;
    public Sprite[] musicSprite;

    void Awake()
    {
        btn = GetComponent<Button>();
    }

    // Start is called before the first frame update
    void Start()
    {
        ToggleButton();
    }

    void OnEnable()
    {
        btn.onClick.AddListener(() =>
        {
            AudioManager.Instance.ToggleMusic();
            AudioController.Play("BtnClick");
            ToggleButton();
        });
    }

    void OnDisable()
    {
        btn.onClick.RemoveAllListeners();
    }

    private void ToggleButton()
    {
        if (musicImg != null)
        {
            // The Music pref defaults to 1 and is used directly as the sprite index, so
            // musicSprite needs an entry for each stored value.
            musicImg.sprite = musicSprite[PlayerPrefs.GetInt("Music", 1)];
        }
    }
}
