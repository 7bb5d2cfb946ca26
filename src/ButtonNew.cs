/*
 * Marks a button as new until it is first pressed. While prefsKey holds 0 the badge object shows,
 * and a click stores 1 and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonNew : MonoBehaviour                                  
{
    public Button btn;
    public string prefsKey;
    public GameObject newGO;

    void Awake()
    {
        btn = GetComponent<Button>();
    }

    void OnEnable()
    {
        // Once the key is 1 no listener is added and newGO is left in whatever state the scene
        // gives it.
        if (PlayerPrefs.GetInt(prefsKey, 0) == 0)
        {
            newGO.SetActive(true);
            btn.onClick.AddListener(() =>
            {
                Interact();
            });
        }
    }

    void OnDisable()
    {
        btn.onClick.RemoveAllListeners();
    }

    private void Interact()
    {
        PlayerPrefs.SetInt(prefsKey, 1);
        newGO.SetActive(false);
    }
}
