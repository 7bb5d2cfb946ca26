using UnityEngine;

/// <summary>
/// Shows the current mode's tutorial until its button is tapped once. Scoring, the rush timer and
/// the kids wait for FinishTut.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static bool FinishTut;
    public GameObject tutorialPanel;

    private string Key
    {
        get
        {
            switch (GameManager.MODE)
            {
                case eGameMode.FUEL: return "FinishTut";
                case eGameMode.RUSH: return "FinishTimerTut";
                default: return "FinishTwoTut";
            }
        }
    }

    void Start()
    {
        FinishTut = PlayerPrefs.HasKey(Key);
        tutorialPanel.SetActive(!FinishTut);
    }

    public void FinishTutorial()
    {
        PlayerPrefs.SetInt(Key, 1);
        FinishTut = true;
        tutorialPanel.SetActive(false);
        UIManager.Instance.SetUI(GameManager.MODE);
    }
}
