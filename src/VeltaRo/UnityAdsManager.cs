/*
 * Keeps one Unity Ads object alive across scenes and shows rewarded video on request. Awake keeps
 * the first instance and detaches it, since DontDestroyOnLoad keeps only root objects, and Start
 * initializes with gameId. ShowRewardedAd returns silently when no ad is ready. The result
 * callback raises videoFinish only for a video watched to the end.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace VeltaRo
{
    /// <summary>
    /// Persistent Unity Ads manager for the rewarded video. videoFinish is raised when a video was
    /// watched to the end.
    /// </summary>
    public class UnityAdsManager : MonoBehaviour
    {
        public static UnityAdsManager Instance;
        public static Button adsBtn;

        public delegate void VideoFinishEventHandler();
        public static event VideoFinishEventHandler videoFinish;

        public string gameId;

        public static bool IsAvailable
        {
            get { return Advertisement.IsReady(); }
        }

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
            Advertisement.Initialize(gameId);
        }

        public void ShowRewardedAd()
        {
            if (!IsAvailable)
            {
                return;
            }
            Advertisement.Show(new ShowOptions { resultCallback = HandleShowResult });
        }

        private void HandleShowResult(ShowResult result)
        {
            // A skipped or failed video raises nothing, and the event is raised only when it has
            // at least one subscriber.
            if (result == ShowResult.Finished && videoFinish != null)
            {
                videoFinish();
            }
        }
    }
}
