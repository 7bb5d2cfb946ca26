/*
 * Offers scene loading by build index and quitting the application as public methods other
 * components can call.
 */
using UnityEngine;

namespace Quavedex
{
    public class SceneNavigationManager : MonoBehaviour
    {
        public void LoadScene(int index)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(index);
        }

        public void Quit()
        {
            Application.Quit();
        }
    }
}
