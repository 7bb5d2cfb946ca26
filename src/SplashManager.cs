/*
 * Starts loading the Menu scene in the background and holds its activation until LoadScene is
 * called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashManager : MonoBehaviour
{
    AsyncOperation asyncLoad;

    private void Start()
    {
        asyncLoad = SceneManager.LoadSceneAsync("Menu");
        asyncLoad.allowSceneActivation = false;
    }

    public void LoadScene()
    {
        asyncLoad.allowSceneActivation = true;
    }
}
