// Stand-in for the Google Mobile Ads (AdMob) Unity SDK: the members Platform/Ad.cs calls. Loads
// succeed unless a test sets MobileAds.failLoads. Events are raised synchronously, in the SDK's
// order, from the call that causes them: Ad.cs subscribes every handler before it loads or shows,
// and its handlers only schedule their work 0.1 s later through the controller's sequences.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Set by tests only: while true every load fails with OnAdFailedToLoad.
        /// </summary>
        public static bool failLoads;

        public static void Initialize(string appId)
        {
            Console.WriteLine("[ads] admob initialize " + appId);
        }

        internal static string Load(string kind, string adUnitId, AdRequest request)
        {
            Console.WriteLine("[ads] admob load " + kind + " " + adUnitId + " (test devices: " + string.Join(",", request.testDevices) + ")" + (failLoads ? ": no fill" : ": loaded"));
            return failLoads ? null : adUnitId;
        }
    }

    public class AdRequest
    {
        internal readonly List<string> testDevices = new List<string>();

        public class Builder
        {
            private readonly AdRequest request = new AdRequest();

            public Builder AddTestDevice(string deviceId)
            {
                request.testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return request;
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; }

        public AdFailedToLoadEventArgs(string message)
        {
            Message = message;
        }
    }

    public class Reward : EventArgs
    {
    }

    /// <summary>
    /// The one rewarded video slot of the app.
    /// </summary>
    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        // Raised on an ad click, which the stand-in never gets.
#pragma warning disable CS0067
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        /// <summary>
        /// Ad unit of the loaded video, null while none is loaded.
        /// </summary>
        private string loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = MobileAds.Load("rewarded video", adUnitId, request);
            if (loaded == null) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs("No fill"));
            else OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded != null;
        }

        /// <summary>
        /// Plays the loaded video to its end: opening, started, rewarded, closed. Without a loaded
        /// video nothing happens, as in the SDK.
        /// </summary>
        public void Show()
        {
            Console.WriteLine("[ads] admob show rewarded video " + (loaded ?? "(none loaded)"));
            if (loaded == null) return;
            loaded = null;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            Console.WriteLine("[ads] admob rewarded video watched: reward");
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        // Raised on an ad click, which the stand-in never gets.
#pragma warning disable CS0067
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = MobileAds.Load("interstitial", adUnitId, request) != null;
            if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs("No fill"));
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Shows the loaded interstitial until the user closes it: opening, closed.
        /// </summary>
        public void Show()
        {
            Console.WriteLine("[ads] admob show interstitial " + adUnitId + (loaded ? "" : " (none loaded)"));
            if (!loaded) return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            Console.WriteLine("[ads] admob destroy interstitial " + adUnitId);
            loaded = false;
        }
    }
}
