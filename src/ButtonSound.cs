/*
 * Sound toggle button: each click flips sound in AudioManager, plays a click, and redraws the
 * icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour
{
    private Button btn;
    public Image soundImg;
    public Sprite[] soundSprite;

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
            AudioManager.Instance.ToggleSound();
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
        if (soundImg != null)
        {
            // The state is read after ToggleSound, so the icon matches it. Index 0 is the muted
            // sprite and 1 the unmuted one.
            soundImg.sprite = soundSprite[AudioController.IsSoundMuted() ? 0 : 1];
        }
    }
}
