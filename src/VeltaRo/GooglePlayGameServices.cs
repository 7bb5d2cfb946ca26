/*
 * Keeps one Play Games sign-in object alive across scenes. Awake destroys any later copy and
 * detaches the first from its parent, since DontDestroyOnLoad keeps only root objects. Start signs
 * in once, and the static helpers pass achievements and scores on only while LoggedIn is true.
 * Calls made before the sign-in callback reports success are dropped.
 */
using GooglePlayGames;
using UnityEngine;

namespace VeltaRo
{
    /// <summary>
    /// Persistent Play Games manager: signs in once when the menu starts, then hands achievements
    /// and scores on while signed in.
    /// </summary>
    public class GooglePlayGameServices : MonoBehaviour
    {
        public static GooglePlayGameServices _instance;
        public static bool LoggedIn;

        private void Awake()
        {
            if (_instance != null && _instance != this)
            {
                DestroyImmediate(this.gameObject);
                return;
            }

            _instance = this;

            this.transform.parent = null;
            DontDestroyOnLoad(this.gameObject);
        }

        void Start()
        {
            PlayGamesPlatform.Authenticate((bool success) =>
            {
                LoggedIn = success;
            });
        }

        public static void UnlockAchievement(string id)
        {
            if (LoggedIn) PlayGamesPlatform.UnlockAchievement(id);
        }

        public static void IncrementAchievement(string id, int steps)
        {
            if (LoggedIn) PlayGamesPlatform.IncrementAchievement(id, steps);
        }

        public static void ReportScore(string board, int score)
        {
            // The platform call takes the score first and the board second, the reverse of this
            // method's parameters.
            if (LoggedIn) PlayGamesPlatform.ReportScore(score, board);
        }
    }
}
