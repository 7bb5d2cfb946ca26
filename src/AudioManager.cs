using UnityEngine;

/// <summary>
/// Sound and music settings, and the horns. The stored "Sound" and "Music" values are 1 (on) or
/// 0 (off), 1 by default.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public delegate void AudioToggleEventHandler(int value);
    public static event AudioToggleEventHandler onAudioToggle;

    public AudioSource music;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        Instance = this;
        this.transform.parent = null;
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        AudioController.MuteSound(PlayerPrefs.GetInt("Sound", 1) == 0);
        SetMusic();
    }

    public void ToggleSound()
    {
        int sound = 1 - PlayerPrefs.GetInt("Sound", 1);
        PlayerPrefs.SetInt("Sound", sound);
        AudioController.MuteSound(sound == 0);
        if (onAudioToggle != null)
            onAudioToggle(sound);
    }

    public void ToggleMusic()
    {
        PlayerPrefs.SetInt("Music", 1 - PlayerPrefs.GetInt("Music", 1));
        SetMusic();
    }

    private void SetMusic()
    {
        if (PlayerPrefs.GetInt("Music", 1) == 1) music.Play();
        else music.Stop();
    }

    /// <summary>
    /// Horn id plays as "Tel_" + (id + 1), the name the bus uses.
    /// </summary>
    public void PlayTelolet(int id)
    {
        AudioController.StopCategory("Telolet", 0f);
        AudioController.Play("Tel_" + (id + 1));
    }
}
