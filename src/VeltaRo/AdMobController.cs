/*
 * Keeps one persistent AdMob controller that loads a banner and an interstitial at Start unless
 * the player has bought ad removal. Every interstitialLimit calls to CountIntertitial it shows the
 * interstitial if one has loaded and loads the next, with the countdown kept in PlayerPrefs across
 * sessions. Banner load results are forwarded to the static adLoaded and adFailed delegates.
 * PurchasedNoAds saves the flag and tears the ads down.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

namespace VeltaRo
{
    public class AdMobController : MonoBehaviour
    {

        public static AdMobController _instance;

        public delegate void AdLoadedEventHandler();
        public static AdLoadedEventHandler adLoaded;

        public delegate void AdFailedEventHandler();
        public static AdFailedEventHandler adFailed;


        public string bannerAdUnitID;
        public string interstitialAdUnitId;
        public string rewardedAdUnitId;

        public string testDeviceID;

        public int interstitialLimit;
        [SerializeField]
        private int interstitialCount;

        public AdPosition adPosition;

        private BannerView bannerView;
        private InterstitialAd interstitial;

        private void Awake()
        {
            // A second copy from a reloaded scene re-shows the surviving banner before destroying
            // itself.
            if (_instance != null && _instance != this)
            {
                _instance.ShowAds();
                DestroyImmediate(this.gameObject);
                return;
            }
            
            _instance = this;

            this.transform.parent = null;
            DontDestroyOnLoad(this.gameObject);
        }

        // Use this for initialization
        void Start()
        {
            // Reads SaveLoad.data, so saved data must be loaded before this Start runs.
            if (!SaveLoad.data.removedAds)
            {
                RequestBanner();
                RequestInterstitial();

                // The countdown resumes from the saved value, or from the full limit when none is
                // saved.
                interstitialCount = PlayerPrefs.GetInt("InterstitialCount", interstitialLimit);
            }
        }

        public void RequestBanner()
        {
            // Create a banner ad at the configured position
            bannerView = new BannerView(bannerAdUnitID, AdSize.Banner, adPosition);
            bannerView.OnAdLoaded += HandleOnAdLoaded;
            bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoaded;
            // Create an ad request
            AdRequest request = new AdRequest.Builder().AddTestDevice(testDeviceID).Build();
            // Load the banner with the request
            bannerView.LoadAd(request);
        }

        public void RequestInterstitial()
        {
            // Initialize an InterstitialAd
            interstitial = new InterstitialAd(interstitialAdUnitId);
            // Create an ad request
            AdRequest request = new AdRequest.Builder().AddTestDevice(testDeviceID).Build();
            // Load the interstitial with the request
            interstitial.LoadAd(request);
        }

        /// <summary>
        /// With limit 3 and nothing saved, calls store 2, then 1, and the third shows an ad and
        /// stores 3 again; the reset happens even when no interstitial had loaded, so that turn
        /// passes without an ad.
        /// </summary>
        public void CountIntertitial()
        {
            if (SaveLoad.data.removedAds)
            {
                return;
            }
            this.interstitialCount -= 1;

            // Writes debug text to UIManager's label, so UIManager.Instance must exist.
            UIManager.Instance.interstitialLabel.text = "\nCount interstitial " + this.interstitialCount+" isLoaded: "+interstitial.IsLoaded();

            if (this.interstitialCount <= 0)
            {
                this.ShowInterstitial();
                this.interstitialCount = this.interstitialLimit;
            }
            PlayerPrefs.SetInt("InterstitialCount", this.interstitialCount);
        }

        private void ShowInterstitial()
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
                // Loads a fresh interstitial right after showing, for the next turn.
                RequestInterstitial();
            }
        }

        private void HandleOnAdLoaded(object sender, EventArgs args)
        {
            if (adLoaded != null)
            {
                adLoaded();
            }
        }

        private void HandleOnAdFailedToLoaded(object sender, AdFailedToLoadEventArgs args)
        {
            if (adFailed != null)
            {
                adFailed();
            }
        }

        public static void PurchasedNoAds()
        {
            // The flag is saved before teardown so later Starts skip requesting ads; _instance
            // must exist.
            SaveLoad.data.removedAds = true;
            SaveLoad.Save();
            _instance.HideAds();
            _instance.DestroyAds();
        }

        public void ShowAds()
        {
            if (this.bannerView != null)
            {
                this.bannerView.Show();
            }
        }

        public void HideAds()
        {
            if (this.bannerView != null)
            {
                this.bannerView.Hide();
            }
        }

        private void DestroyAds()
        {
            if (this.bannerView != null)
            {
                this.bannerView.Destroy();
            }
            if (this.interstitial != null)
            {
                this.interstitial.Destroy();
            }
        }

    }
}
