// Stand-in for the ironSource mediation Unity SDK: the agent, its value types and IronSourceEvents,
// as Platform/Ad.cs and Platform/Tracker.cs call them. Loads succeed unless a test sets
// IronSource.failLoads; the SDK's own rewarded video loading after init is taken as instant. Events
// are raised synchronously, in the SDK's order, from the call that causes them.
using System;

public class IronSource
{
    /// <summary>
    /// Set by tests only: while true banners and interstitials fail to load and no rewarded
    /// video is available.
    /// </summary>
    public static bool failLoads;

    public static IronSource Agent { get; } = new IronSource();

    private readonly string advertiserId = Guid.NewGuid().ToString();
    private string[] adUnits = new string[0];
    private bool interstitialReady;

    public static string unityVersion()
    {
        return "stand-in";
    }

    public string getAdvertiserId()
    {
        return advertiserId;
    }

    public void validateIntegration()
    {
        Console.WriteLine("[ads] ironsource integration: stand-in SDK, no network adapters");
    }

    public void setUserId(string userId)
    {
        Console.WriteLine("[ads] ironsource user id " + userId);
    }

    public void init(string appKey, params string[] adUnits)
    {
        this.adUnits = adUnits;
        Console.WriteLine("[ads] ironsource init " + appKey + " (" + string.Join(",", adUnits) + ")");
    }

    /// <summary>
    /// A loaded banner shows at once, as in the SDK.
    /// </summary>
    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        Console.WriteLine("[ads] ironsource load banner " + size + " " + position + (failLoads ? ": no fill" : ": shown"));
        IronSourceEvents.BannerLoaded(failLoads ? new IronSourceError("No fill") : null);
    }

    public void displayBanner()
    {
        Console.WriteLine("[ads] ironsource display banner");
    }

    public void hideBanner()
    {
        Console.WriteLine("[ads] ironsource hide banner");
    }

    public void loadInterstitial()
    {
        interstitialReady = !failLoads;
        Console.WriteLine("[ads] ironsource load interstitial" + (failLoads ? ": no fill" : ": ready"));
        IronSourceEvents.InterstitialLoaded(failLoads ? new IronSourceError("No fill") : null);
    }

    public bool isInterstitialReady()
    {
        return interstitialReady;
    }

    public void showInterstitial()
    {
        Console.WriteLine("[ads] ironsource show interstitial" + (interstitialReady ? "" : ": none ready"));
        bool shown = interstitialReady;
        interstitialReady = false;
        IronSourceEvents.InterstitialShown(shown ? null : new IronSourceError("No ads to show"));
    }

    public bool isRewardedVideoAvailable()
    {
        return !failLoads && Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0;
    }

    public void showRewardedVideo()
    {
        bool available = isRewardedVideoAvailable();
        Console.WriteLine("[ads] ironsource show rewarded video" + (available ? ": watched, reward" : ": none available"));
        IronSourceEvents.RewardedVideoShown(available ? null : new IronSourceError("No ads to show"));
    }
}

public static class IronSourceAdUnits
{
    public const string BANNER = "banner";
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
}

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize SMART = new IronSourceBannerSize("SMART");

    private readonly string description;

    private IronSourceBannerSize(string description)
    {
        this.description = description;
    }

    public override string ToString()
    {
        return description;
    }
}

public enum IronSourceBannerPosition
{
    BOTTOM
}

public class IronSourceSegment
{
}

public class IronSourceError
{
    private readonly string description;

    public IronSourceError(string description)
    {
        this.description = description;
    }

    public string getDescription()
    {
        return description;
    }
}

public class IronSourcePlacement
{
}

/// <summary>
/// The SDK's callbacks. The agent reports each outcome here; error is null on success.
/// </summary>
public static class IronSourceEvents
{
    // Clicks and rewarded interstitials need a user and an ad that the stand-in has not, so those
    // events are never raised.
#pragma warning disable CS0067
    public static event Action onBannerAdClickedEvent;
    public static event Action onInterstitialAdRewardedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdClickedEvent;
#pragma warning restore CS0067
    public static event Action onBannerAdLoadedEvent;
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    internal static void BannerLoaded(IronSourceError error)
    {
        if (error != null) onBannerAdLoadFailedEvent?.Invoke(error);
        else onBannerAdLoadedEvent?.Invoke();
    }

    internal static void InterstitialLoaded(IronSourceError error)
    {
        if (error != null) onInterstitialAdLoadFailedEvent?.Invoke(error);
        else onInterstitialAdReadyEvent?.Invoke();
    }

    /// <summary>
    /// A shown interstitial reports the show, opens and closes.
    /// </summary>
    internal static void InterstitialShown(IronSourceError error)
    {
        if (error != null)
        {
            onInterstitialAdShowFailedEvent?.Invoke(error);
            return;
        }
        onInterstitialAdShowSucceededEvent?.Invoke();
        onInterstitialAdOpenedEvent?.Invoke();
        onInterstitialAdClosedEvent?.Invoke();
    }

    /// <summary>
    /// A shown rewarded video opens, starts, ends, rewards and closes.
    /// </summary>
    internal static void RewardedVideoShown(IronSourceError error)
    {
        if (error != null)
        {
            onRewardedVideoAdShowFailedEvent?.Invoke(error);
            return;
        }
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdStartedEvent?.Invoke();
        onRewardedVideoAdEndedEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}
