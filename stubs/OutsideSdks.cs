// Stand-ins for the outside SDKs the game calls: AdMob (GoogleMobileAds.Api), the Android local
// notification plugin (LocalNotification), Play Games sign-in, achievements and leaderboards
// (GooglePlayGames), and the smallest types that let OneSignal, Google Play services' Status, MEC
// and Lean.Touch compile. Each prints a line for each call and keeps what it was asked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            private readonly List<string> testDevices = new List<string>();
            public Builder AddTestDevice(string deviceId) { testDevices.Add(deviceId); return this; }
            /// <summary>
            /// Build returns an empty request, so the added test devices go nowhere, unlike AdMob,
            /// whose request carries them.
            /// </summary>
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        /// <summary>
        /// Loading never fails here, and OnAdLoaded fires at once inside the call. AdMob loads over
        /// the network and raises OnAdLoaded or OnAdFailedToLoad later.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("AdMob banner loaded and shown");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() { Console.WriteLine("AdMob banner shown"); }
        public void Hide() { Console.WriteLine("AdMob banner hidden"); }
        public void Destroy() { Console.WriteLine("AdMob banner destroyed"); }
    }

    public class InterstitialAd
    {
        private bool loaded;

        public InterstitialAd(string adUnitId) { }
        /// <summary>
        /// The ad counts as loaded at once and the request is ignored. AdMob loads asynchronously
        /// and can fail, leaving IsLoaded false.
        /// </summary>
        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            Console.WriteLine("AdMob interstitial shown");
            loaded = false;
        }

        public void Destroy() { loaded = false; }
    }
}

public static class LocalNotification
{
    public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }

    /// <summary>The scheduled notifications by id: title and message.</summary>
    public static readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        scheduled[id] = title + ": " + message;
        Console.WriteLine("Notification " + id + " in " + delay + " s: " + scheduled[id]);
    }

    public static void SendRepeatingNotification(int id, long delay, long timeout, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
    {
        scheduled[id] = title + ": " + message;
        Console.WriteLine("Notification " + id + " in " + delay + " s, every " + timeout + " s: " + scheduled[id]);
    }

    public static void CancelNotification(int id)
    {
        scheduled.Remove(id);
        Console.WriteLine("Notification " + id + " cancelled");
    }
}

namespace GooglePlayGames
{
    /// <summary>Sign-in succeeds; unlocked achievements, steps and best scores are kept.</summary>
    public static class PlayGamesPlatform
    {
        public static readonly HashSet<string> unlocked = new HashSet<string>();
        public static readonly Dictionary<string, int> steps = new Dictionary<string, int>();
        public static readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static void Authenticate(Action<bool> callback)
        {
            Console.WriteLine("Play Games signed in");
            // Sign-in always reports success, inside the call; real Play Games sign-in can fail or
            // be cancelled.
            callback(true);
        }

        public static void UnlockAchievement(string achievementId)
        {
            unlocked.Add(achievementId);
            Console.WriteLine("Play Games achievement " + achievementId + " unlocked");
        }

        public static void IncrementAchievement(string achievementId, int stepsToAdd)
        {
            steps.TryGetValue(achievementId, out int sum);
            steps[achievementId] = sum + stepsToAdd;
            Console.WriteLine("Play Games achievement " + achievementId + " +" + stepsToAdd);
        }

        public static void ReportScore(long score, string board)
        {
            if (!best.TryGetValue(board, out long old) || score > old) best[board] = score;
            Console.WriteLine("Play Games score " + score + " on " + board);
        }
    }
}

public class OneSignal
{
    public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
}

namespace MEC
{
    public static class Timing { }
}

namespace Lean.Touch
{
    public static class LeanTouch { }
}
