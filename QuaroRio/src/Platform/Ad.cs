/*
 * Runs the game's ads for two vendors, AdMob and IronSource, behind one static facade. Connect
 * resets the counters, subscribes to the vendor SDK events and starts the first fetches. After
 * that, the screen hooks OnMenu, OnGame and OnFinish read QuaroRio.Settings to decide what to
 * fetch, show or hide. Show, Hide, Fetch and Available dispatch by Type to private per-format
 * methods, and Show and Fetch gate most formats on the persisted state. Callers' callbacks wait in
 * the static actions and proccess structs until vendor event handlers fire and clear them. Those
 * handlers also stamp counters, pause or resume time and audio, and send tracking events.
 */
using System;
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using QuaroRio;
using QuaroRio.Audio;
using DG.Tweening;

namespace QuaroRio.Platform
{
    /// <summary>
    /// Every member is static, so all ad state, counters and pending callbacks are process-wide and
    /// shared by every caller.
    /// </summary>
    public class Ad
    {
        /// <summary>
        /// interstitial and square count finished games since their last reset. banner counts
        /// ShowBanner calls and gates the static banner hooks. The two times are Time.unscaledTime
        /// stamps in seconds, which Connect first sets to -1.
        /// </summary>
        public struct Counters
        {
            public int interstitial;
            public int banner;
            public int square;
            public float lastInterstitialTime;
            public float lastRewardedVideoTime;
        }

        /// <summary>
        /// Progress callbacks per format. ShowInterstitial and ShowIncentivized call them with true
        /// when a FETCH_DYNAMIC wait begins. The completion handlers call them with false and then
        /// clear them. Only the interstitial and incentivized slots are assigned in this class.
        /// </summary>
        public struct Proccess
        {
            public System.Action<bool> banner;
            public System.Action<bool> interstitial;
            public System.Action<bool> incentivized;
            public System.Action<bool> promotion;
        }

        /// <summary>
        /// Result callbacks per format, stored by the Show methods. A success or error handler
        /// fires each one with true or false, then sets the slot to null, so later events for the
        /// same ad find nothing to fire. Storing a new callback replaces a pending one without
        /// calling it.
        /// </summary>
        public struct Actions
        {
            public System.Action<bool> banner;
            public System.Action<bool> interstitial;
            public System.Action<bool> incentivized;
            public System.Action<bool> promotion;
        }

        /// <summary>
        /// Persisted master switch stored under the "states.ad" key. DISABLE blocks most shows and
        /// fetches, but not INCENTIVIZED or MEDIATIONS shows and not INCENTIVIZED fetches.
        /// </summary>
        public enum State
        {
            ENABLE,
            DISABLE
        }

        /// <summary>
        /// Format selector for Show, Hide, Fetch, Available and Display. NONE matches no case, so
        /// it is a no-op in Show, Hide and Fetch and gives false from Available and Display.
        /// </summary>
        public enum Type {
            NONE,
            MEDIATIONS,
            PROMOTION,
            SQUARE,
            BANNER,
            INTERSTITIAL,
            INCENTIVIZED,
            VIDEO
        }

        public enum DisplaySettings { NONE, DISPLAY, CUSTOM }
        /// <summary>
        /// FETCH_STATIC shows only an ad that is already loaded and refetches after success.
        /// FETCH_DYNAMIC shows on demand, and when nothing is ready it polls and refetches under a
        /// timeout. NONE makes the show paths do nothing.
        /// </summary>
        public enum FetchSettings { NONE, FETCH_STATIC, FETCH_DYNAMIC }
        /// <summary>
        /// Chooses which screen hook shows the banner: STATIC in OnMenu, STATIC_GAME in OnGame,
        /// STATIC_FINISH in OnFinish. DYNAMIC and STATIC_TUTORIAL trigger nothing in these hooks.
        /// </summary>
        public enum BannerDisplaySettings { NONE, STATIC, STATIC_GAME, STATIC_FINISH, STATIC_TUTORIAL, DYNAMIC }
        public enum InterstitialDisplaySettings { NONE, STATIC, DYNAMIC }

        [System.Serializable]
        public struct PromotionSettings
        {
            public DisplaySettings display;
        }

        [System.Serializable]
        public struct SquareSettings
        {
            public DisplaySettings display;
            /// <summary>
            /// Range limits the inspector value to 1 through 10.
            /// </summary>
            [Range(1, 10)] public int frequency;
        }

        [System.Serializable]
        public struct BannerSettings
        {
            public BannerDisplaySettings display;
        }

        [System.Serializable]
        public struct IncentivizedSettings
        {
            public DisplaySettings display;
            public FetchSettings fetch;
        }

        [System.Serializable]
        public struct VideoSettings
        {
            public DisplaySettings display;
            public FetchSettings fetch;
        }

        [System.Serializable]
        public struct InterstitialSettings
        {
            public InterstitialDisplaySettings display;
            public FetchSettings fetch;
            /// <summary>
            /// The Range attributes here only bound the inspector values. The limits actually used
            /// by AreInterstitialConditionsMet come through the QuaroRio.Settings getters.
            /// </summary>
            [Range(1, 10)] public int frequency;
            [Range(10, 30)] public int delayBeforeFirst;
            [Range(10, 30)] public int delayInterval;
            [Range(5, 30)] public int delayLastRewardedVideo;
        }

        /// <summary>
        /// Serializable so Unity can edit and store it in the inspector. Each field groups the
        /// options for one ad format.
        /// </summary>
        [System.Serializable]
        public struct Settings
        {
            public InterstitialSettings interstitial;
            public IncentivizedSettings incentivized;
            public VideoSettings video;
            public BannerSettings banner;
            public PromotionSettings promotion;
            public SquareSettings square;
        }
        
        /// <summary>
        /// Connect resets these, OnFinish raises the per-game counts, and the interstitial and
        /// rewarded handlers stamp the times and zero the interstitial game count.
        /// </summary>
        public static Counters counters;
        public static Proccess proccess;
        public static Actions actions;
        /// <summary>
        /// Read once, when the class is first used, as the int value of the enum. Save writes it
        /// back under the same key.
        /// </summary>
        public static State state = (State) Storage.GetInt("states.ad");
        /// <summary>
        /// Sent as its ToString text with the rewarded-video tracking events.
        /// </summary>
        public static RewardType rewardType;

        /// <summary>
        /// The current AdMob interstitial. Each ADMOB fetch replaces it with a new instance.
        /// IsInterstitialAvailable treats null as not loaded.
        /// </summary>
        private static InterstitialAd interstitial;
        /// <summary>
        /// Set to the RewardBasedVideoAd singleton in Connect. ADMOB rewarded shows go through this
        /// field, so Connect must run before them.
        /// </summary>
        private static RewardBasedVideoAd rewardBasedVideo;

        /// <summary>
        /// Menu screen hook. When promotion display is DISPLAY, it fetches and shows the promotion.
        /// With STATIC banner display, it shows the banner only while counters.banner is 0.
        /// ShowBanner raises that counter and only Connect resets it, so this happens at most once
        /// per connect.
        /// </summary>
        public static void OnMenu(System.Action<bool> action = null, System.Action<bool> proccess = null)
        {
            switch (QuaroRio.Settings.GetPromotionDisplay())
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    Ad.Fetch(Type.PROMOTION);
                    Ad.Show(Type.PROMOTION);
                    break;
            }

            switch (QuaroRio.Settings.GetBannerDisplay())
            {
                case BannerDisplaySettings.NONE:
                    break;
                case BannerDisplaySettings.DYNAMIC:
                    break;
                case BannerDisplaySettings.STATIC:
                    if (counters.banner == 0)
                    {
                        Ad.Show(Type.BANNER);
                    }
                    break;
                case BannerDisplaySettings.STATIC_GAME:
                    break;
                case BannerDisplaySettings.STATIC_FINISH:
                    break;
                case BannerDisplaySettings.STATIC_TUTORIAL:
                    break;
            }
        }

        /// <summary>
        /// Game start hook. It hides the promotion, and with STATIC_GAME it shows the banner
        /// through the same once-per-connect counters.banner check.
        /// </summary>
        public static void OnGame(System.Action<bool> action = null, System.Action<bool> proccess = null)
        {
            switch (QuaroRio.Settings.GetPromotionDisplay())
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    Ad.Hide(Type.PROMOTION);
                    break;
            }

            switch (QuaroRio.Settings.GetBannerDisplay())
            {
                case BannerDisplaySettings.NONE:
                    break;
                case BannerDisplaySettings.DYNAMIC:
                    break;
                case BannerDisplaySettings.STATIC:
                    break;
                case BannerDisplaySettings.STATIC_GAME:
                    if (counters.banner == 0)
                    {
                        Ad.Show(Type.BANNER);
                    }
                    break;
                case BannerDisplaySettings.STATIC_FINISH:
                    break;
                case BannerDisplaySettings.STATIC_TUTORIAL:
                    break;
            }
        }

        /// <summary>
        /// Game end hook and the only place in this class that decides on an interstitial. Every
        /// path that does not hand action to Show(Type.INTERSTITIAL) calls it with false right
        /// away. On the Show path, the interstitial handlers report the result.
        /// </summary>
        public static void OnFinish(System.Action<bool> action = null, System.Action<bool> proccess = null)
        {
            // Both game counts rise before any check. After a reset, a frequency of 3 is reached
            // on the third OnFinish.
            Ad.counters.interstitial++;
            Ad.counters.square++;

            switch (QuaroRio.Settings.GetPromotionDisplay())
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    break;
            }

            switch (QuaroRio.Settings.GetSquareDisplay())
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    // Fetches one game early so a square can be ready when the count reaches the
                    // frequency. With frequency 3, the fetch happens at count 2 and the show check
                    // runs at count 3 or later.
                    if (counters.square == (QuaroRio.Settings.GetSquareFrequency() - 1))
                    {
                        Ad.Fetch(Type.SQUARE);
                    }
                    // The count resets only when a square is shown. If none is available, the
                    // count keeps growing and the >= test retries on every later game. The fixed 3
                    // and 8.4 go through the positioned Show overload.
                    if (counters.square >= QuaroRio.Settings.GetSquareFrequency() && Ad.Available(Type.SQUARE))
                    {
                        counters.square = 0;
                        Ad.Show(Type.SQUARE, 3, 8.4d);
                    }
                    break;
            }

            switch (QuaroRio.Settings.GetBannerDisplay())
            {
                case BannerDisplaySettings.NONE:
                    break;
                case BannerDisplaySettings.DYNAMIC:
                    break;
                case BannerDisplaySettings.STATIC:
                    break;
                case BannerDisplaySettings.STATIC_GAME:
                    break;
                case BannerDisplaySettings.STATIC_FINISH:
                    if (counters.banner == 0)
                    {
                        Ad.Show(Type.BANNER);
                    }
                    break;
                case BannerDisplaySettings.STATIC_TUTORIAL:
                    break;
            }

            // With ads disabled, the interstitial decision is skipped and the caller gets false at
            // once.
            if (state == State.ENABLE)
            {
                switch (QuaroRio.Settings.GetInterstitialDisplay())
                {
                    case InterstitialDisplaySettings.NONE:
                        if (action != null) action(false);
                        break;
                    case InterstitialDisplaySettings.DYNAMIC:
                    case InterstitialDisplaySettings.STATIC:
                        if (Ad.AreInterstitialConditionsMet() == true)
                        {
                            switch (QuaroRio.Settings.GetInterstitialFetch())
                            {
                                case FetchSettings.NONE:
                                    if (action != null) action(false);
                                    break;
                                case FetchSettings.FETCH_STATIC:
                                    // FETCH_STATIC shows only a preloaded ad. Otherwise it
                                    // requests one for a later game and reports false now. The
                                    // game count is zeroed before Show, so counting restarts from
                                    // this game.
                                    if (Ad.Available(Type.INTERSTITIAL) == true)
                                    {
                                        Ad.counters.interstitial = 0;
                                        Ad.Show(Type.INTERSTITIAL, action, proccess);
                                    }
                                    else
                                    {
                                        Ad.Fetch(Type.INTERSTITIAL);

                                        if (action != null) action(false);
                                    }
                                    break;
                                case FetchSettings.FETCH_DYNAMIC:
                                    // FETCH_DYNAMIC skips the availability check here, because
                                    // ShowInterstitial polls for a loaded ad itself.
                                    Ad.counters.interstitial = 0;
                                    Ad.Show(Type.INTERSTITIAL, action, proccess);
                                    break;
                            }
                        }
                        else
                        {
                            if (action != null) action(false);
                        }
                        break;
                }
            }
            else
            {
                if (action != null) action(false);
            }
        }

        /// <summary>
        /// Public completion entry for promotions. It fires the callback stored by ShowPromotion
        /// once with true and clears it, and does nothing if none is pending.
        /// </summary>
        public static void OnPromotionSuccess()
        {
            if (Ad.actions.promotion != null)
            {
                Ad.actions.promotion(true);
                Ad.actions.promotion = null;
            }
        }

        /// <summary>
        /// Promotion failure counterpart: fires the stored callback once with false and clears it.
        /// </summary>
        public static void OnPromotionError()
        {
            if (Ad.actions.promotion != null)
            {
                Ad.actions.promotion(false);
                Ad.actions.promotion = null;
            }
        }

        /// <summary>
        /// Called by the IronSource banner loaded event and once by Connect. It fires the callback
        /// stored by ShowBanner with true, then clears it.
        /// </summary>
        private static void OnBannerSuccess()
        {
            if (Ad.actions.banner != null)
            {
                Ad.actions.banner(true);
                Ad.actions.banner = null;
            }
        }

        /// <summary>
        /// Called when an IronSource banner fails to load. It fires the stored callback with false
        /// and clears it.
        /// </summary>
        private static void OnBannerError()
        {
            if (Ad.actions.banner != null)
            {
                Ad.actions.banner(false);
                Ad.actions.banner = null;
            }
        }

        /// <summary>
        /// Reward completion path, also run once by Connect at startup. Under DYNAMIC interstitial
        /// display, a rewarded view also zeroes the interstitial game count, which pushes back the
        /// next game-count interstitial. Under FETCH_STATIC, the next rewarded ad is fetched before
        /// the callbacks fire.
        /// </summary>
        private static void OnIncentivizedSuccess()
        {
            switch (QuaroRio.Settings.GetInterstitialDisplay())
            {
                case InterstitialDisplaySettings.NONE:
                    break;
                case InterstitialDisplaySettings.DYNAMIC:
                    counters.interstitial = 0;
                    break;
                case InterstitialDisplaySettings.STATIC:
                    break;
            }

            switch (QuaroRio.Settings.GetIncentivizedDisplay())
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    switch (QuaroRio.Settings.GetIncentivizedFetch())
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            Ad.Fetch(Type.INCENTIVIZED);
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            break;
                    }
                    break;
            }

            if (Ad.actions.incentivized != null)
            {
                Ad.actions.incentivized(true);
                Ad.actions.incentivized = null;
            }

            // proccess gets false here to close the wait that ShowIncentivized opened with true.
            if (Ad.proccess.incentivized != null)
            {
                Ad.proccess.incentivized(false);
                Ad.proccess.incentivized = null;
            }
        }

        /// <summary>
        /// Shared failure and close path for rewarded ads. It fires any still-stored callbacks with
        /// false and clears them. It sends a show_failed tracking event every time, even when no
        /// callback was pending.
        /// </summary>
        private static void OnIncentivizedError()
        {
            if (Ad.actions.incentivized != null)
            {
                Ad.actions.incentivized(false);
                Ad.actions.incentivized = null;
            }

            if (Ad.proccess.incentivized != null)
            {
                Ad.proccess.incentivized(false);
                Ad.proccess.incentivized = null;
            }

            Tracker.AdsEvents.Send(AdsEvent.videoads_show_failed, string.Empty);
        }

        /// <summary>
        /// Runs when an interstitial show succeeds, and once from Connect. Under FETCH_STATIC it
        /// first requests the next ad. Then it fires action with true and proccess with false, each
        /// once.
        /// </summary>
        private static void OnInterstitialSuccess()
        {
            switch (QuaroRio.Settings.GetInterstitialDisplay())
            {
                case InterstitialDisplaySettings.NONE:
                    break;
                case InterstitialDisplaySettings.STATIC:
                case InterstitialDisplaySettings.DYNAMIC:
                    switch (QuaroRio.Settings.GetInterstitialFetch())
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            Ad.Fetch(Type.INTERSTITIAL);
                            break;
                    }
                    break;
            }

            if (Ad.actions.interstitial != null)
            {
                Ad.actions.interstitial(true);
                Ad.actions.interstitial = null;
            }

            if (Ad.proccess.interstitial != null)
            {
                Ad.proccess.interstitial(false);
                Ad.proccess.interstitial = null;
            }

            // The time and count are written after the callbacks, so those callbacks still see the
            // previous values. From here on, AreInterstitialConditionsMet measures from this
            // moment.
            counters.lastInterstitialTime = Time.unscaledTime;
            counters.interstitial = 0;
        }

        /// <summary>
        /// Despite the name, this ends an interstitial however it finishes: IronSource open, click,
        /// close, reward and failures, AdMob close and load failure, the cpro path and the dynamic
        /// timeout all call it. It stamps the time first, then fires pending callbacks with false.
        /// Slots clear on first use, so whichever event arrives first decides what the caller
        /// receives.
        /// </summary>
        private static void OnInterstitialError()
        {
            counters.lastInterstitialTime = Time.unscaledTime;

            if (Ad.actions.interstitial != null)
            {
                Ad.actions.interstitial(false);
                Ad.actions.interstitial = null;
            }

            if (Ad.proccess.interstitial != null)
            {
                Ad.proccess.interstitial(false);
                Ad.proccess.interstitial = null;
            }
        }

        /// <summary>
        /// Freezes scaled game time. Time.unscaledTime, which the interstitial timing uses, keeps
        /// running. With audio, it pauses every AudioSource returned by
        /// Resources.FindObjectsOfTypeAll, which includes inactive objects.
        /// </summary>
        private static void OnPause(bool audio = false)
        {
            Time.timeScale = 0.0f;

            if (audio == true)
            {
                foreach (AudioSource audioSource in Resources.FindObjectsOfTypeAll(typeof(AudioSource)) as AudioSource[])
                {
                    audioSource.Pause();
                }
            }
        }

        /// <summary>
        /// Always sets timeScale to 1, whatever it was before OnPause. Audio is unpaused only when
        /// Music.state is ON, so with music OFF the sources paused by OnPause stay paused.
        /// </summary>
        private static void OnResume(bool audio = false)
        {
            Time.timeScale = 1.0f;

            if (audio == true)
            {
                switch (Music.state)
                {
                    case Music.State.ON:
                        foreach (AudioSource audioSource in Resources.FindObjectsOfTypeAll(typeof(AudioSource)) as AudioSource[])
                        {
                            audioSource.UnPause();
                        }
                        break;
                    case Music.State.OFF:
                        break;
                }
            }
        }

        // Public

        public static string ToString()
        {
            // Summarises the interstitial limits read live from QuaroRio.Settings. It reports no
            // counter values.
            return "Interstitial display conditions = " + QuaroRio.Settings.GetInterstitialBeforeFirst() + "s before the first interstitial, " + QuaroRio.Settings.GetInterstitialInterval() + "s OR " + QuaroRio.Settings.GetInterstitialFrequency() + " max games between two interstitial ads.";
        }

        /// <summary>
        /// Three progress lines for display. For example, unscaledTime 100, lastInterstitialTime 85
        /// and interval 20 give "15s / 20s". Before any reward, lastRewardedVideoTime is -1, so
        /// that line reads one second more than the time since start.
        /// </summary>
        public static string[] GetCounterString()
        {
            return new string[] {
                "Time since last interstitial ad : " + (Time.unscaledTime - counters.lastInterstitialTime) + "s / " + QuaroRio.Settings.GetInterstitialInterval() + "s",
                " Time since last rewarded video ad : " + (Time.unscaledTime - counters.lastRewardedVideoTime) + "s / " + QuaroRio.Settings.GetInterstitialLastRewardedVideo() + "s",
                "Games played since last interstitial ad : " + counters.interstitial + " / " + QuaroRio.Settings.GetInterstitialFrequency()
            };
        }

        /// <summary>
        /// Works in two phases keyed by the stored "Interstitial.FirstAppLaunch" flag. That flag
        /// becomes true when an AdMob interstitial loads or an IronSource interstitial show
        /// succeeds. Before it is set, only the time since app start counts. After it, an
        /// interstitial is due when both the interval since the last interstitial and the gap since
        /// the last rewarded video have passed, or else when enough games have finished.
        /// </summary>
        private static bool AreInterstitialConditionsMet()
        {
            if (Storage.GetBool("Interstitial.FirstAppLaunch") == false)
            {
                // Example: with a before-first value of 20, a game ending at unscaledTime 12.5
                // gives false and one ending at 20 or later gives true. The game count is ignored
                // in this phase.
                if (Time.unscaledTime < QuaroRio.Settings.GetInterstitialBeforeFirst())
                {
                    if (QuaroRio.Settings.IsApplicationLogsDisabled() == false) Debug.Log("Not showing interstitial (only played " + Time.unscaledTime + "s / " + QuaroRio.Settings.GetInterstitialBeforeFirst() + "s before first interstitial).");

                    return false;
                }
                else
                {
                    if (QuaroRio.Settings.IsApplicationLogsDisabled() == false) Debug.Log("Showing first interstitial after " + Time.unscaledTime + "s / " + QuaroRio.Settings.GetInterstitialBeforeFirst() + "s");

                    return true;
                }
            }
            else
            {
                if (QuaroRio.Settings.IsApplicationLogsDisabled() == false)
                {
                    Debug.Log("Time since last interstitial ad : " + (Time.unscaledTime - counters.lastInterstitialTime) + "s / " + QuaroRio.Settings.GetInterstitialInterval() + "s");
                    Debug.Log("Time since last rewarded video ad : " + (Time.unscaledTime - counters.lastRewardedVideoTime) + "s / " + QuaroRio.Settings.GetInterstitialLastRewardedVideo() + "s");
                    Debug.Log("Games played since last interstitial ad : " + counters.interstitial + " / " + QuaroRio.Settings.GetInterstitialFrequency());
                }

                // Example: interval 20, rewarded gap 10, frequency 3, now 100, last interstitial
                // 85, last reward 50. Then 15 < 20 fails the time test, so the result is true only
                // if counters.interstitial is 3 or more. A recent rewarded video blocks only the
                // time path, never the game-count path.
                if ((Time.unscaledTime - counters.lastInterstitialTime) >= QuaroRio.Settings.GetInterstitialInterval() && (Time.unscaledTime - counters.lastRewardedVideoTime) >= QuaroRio.Settings.GetInterstitialLastRewardedVideo())
                {
                    return true;
                }
                else
                {
                    if (counters.interstitial >= QuaroRio.Settings.GetInterstitialFrequency())
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Must run before ads are shown. It zeroes the counters, initialises the configured vendor
        /// SDK and subscribes its event handlers. It then runs the success paths and starts the
        /// initial fetches.
        /// </summary>
        public static void Connect()
        {
            counters.interstitial = 0;
            counters.banner = 0;
            // The end of Connect calls OnInterstitialSuccess, which overwrites
            // lastInterstitialTime with the current time. lastRewardedVideoTime stays -1 until the
            // first reward, so the rewarded gap starts out as the time since start plus one
            // second.
            counters.lastInterstitialTime = -1f;
            counters.lastRewardedVideoTime = -1f;

            switch (QuaroRio.Settings.GetVendor())
            {
                case QuaroRio.Settings.Vendor.ADMOB :
                    // Initialises the Google Mobile Ads SDK with the app id from the AdMob
                    // settings. The rewarded handlers below attach to the shared
                    // RewardBasedVideoAd singleton.
                    MobileAds.Initialize(QuaroRio.Settings.GetAdmobSettings().appId);

                    rewardBasedVideo = RewardBasedVideoAd.Instance;
                    rewardBasedVideo.OnAdLoaded += (object sender, EventArgs args) =>
                    {
                        if (QuaroRio.Settings.IsApplicationLogsDisabled() == false) Debug.Log("OnAdLoaded : " + sender + " " + args.ToString());
                    };
                    // Only FETCH_STATIC treats a load failure as a failed show right away. Under
                    // FETCH_DYNAMIC, the poll in ShowIncentivized keeps retrying until its timeout
                    // calls OnIncentivizedError. Under FETCH_STATIC, OnIncentivizedError sends its
                    // own show_failed event before this one.
                    rewardBasedVideo.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) =>
                    {
                        switch (QuaroRio.Settings.GetIncentivizedFetch())
                        {
                            case FetchSettings.FETCH_STATIC:
                                Ad.OnIncentivizedError();
                                break;
                        }

                        Tracker.AdsEvents.Send(AdsEvent.videoads_show_failed, string.Empty);

                        if (QuaroRio.Settings.IsApplicationLogsDisabled() == false) Debug.Log("onRewardedVideoAdShowFailedEvent : " + args.Message);
                    };
                    // Pauses time and audio once the ad opens, deferred by 0.1 s through the
                    // controller's Sequence.
                    rewardBasedVideo.OnAdOpening += (object sender, EventArgs args) =>
                    {
                        QuaroRio.Settings.GetController().Sequence(
                            Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 0.1f),
                            Tweener_Misc.Finish(QuaroRio.Settings.GetController(), () =>
                            {
                                Ad.OnPause(true);
                            })
                        );
                    };
                    rewardBasedVideo.OnAdStarted += (object sender, EventArgs args) =>
                    {

                    };
                    // Handles the reward after the same 0.1 s deferral. It sends tracking, stamps
                    // the rewarded time that AreInterstitialConditionsMet uses for its rewarded
                    // gap, runs the success path and resumes time only. Audio waits for the close
                    // handler.
                    rewardBasedVideo.OnAdRewarded += (object sender, GoogleMobileAds.Api.Reward args) =>
                    {
                        QuaroRio.Settings.GetController().Sequence(
                            Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 0.1f),
                            Tweener_Misc.Finish(QuaroRio.Settings.GetController(), () =>
                            {
                                Tracker.AdsEvents.Send(AdsEvent.videoads_finish, Ad.rewardType.ToString());
                                TrackCounter.OnCounter(CountType.pro_rad_finish);

                                counters.lastRewardedVideoTime = Time.unscaledTime;

                                Ad.OnIncentivizedSuccess();
                                Ad.OnResume();
                            })
                        );
                    };
                    // On close, resumes time and audio, then runs the failure path. If the reward
                    // handler already ran, the callbacks are null and only tracking is sent;
                    // otherwise the caller gets false. A new rewarded ad is then requested under
                    // either fetch mode.
                    rewardBasedVideo.OnAdClosed += (object sender, EventArgs args) =>
                    {
                        QuaroRio.Settings.GetController().Sequence(
                            Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 0.1f),
                            Tweener_Misc.Finish(QuaroRio.Settings.GetController(), () =>
                            {
                                Ad.OnResume(true);

                                Ad.OnIncentivizedError();

                                switch (QuaroRio.Settings.GetIncentivizedFetch())
                                {
                                    case Ad.FetchSettings.FETCH_DYNAMIC:
                                    case Ad.FetchSettings.FETCH_STATIC:
                                        Ad.Fetch(Ad.Type.INCENTIVIZED);
                                        break;
                                }
                            })
                        );
                    };
                    // Leaving the app through the ad is tracked as a click. It resumes time
                    // without audio and ends the attempt through the failure path.
                    rewardBasedVideo.OnAdLeavingApplication += (object sender, EventArgs args) =>
                    {
                        QuaroRio.Settings.GetController().Sequence(
                            Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 0.1f),
                            Tweener_Misc.Finish(QuaroRio.Settings.GetController(), () =>
                            {
                                Ad.OnResume();

                                Ad.OnIncentivizedError();

                                Tracker.AdsEvents.Send(AdsEvent.videoads_click, Ad.rewardType.ToString());
                                TrackCounter.OnCounter(CountType.pro_rad_click);
                            })
                        );
                    };

                    break;

                case QuaroRio.Settings.Vendor.IRON :
                    // IronSource takes the advertiser id as its user id. Integration validation
                    // runs only when application logs are enabled.
                    string uid = IronSource.Agent.getAdvertiserId();

                    if (QuaroRio.Settings.IsApplicationLogsDisabled() == false)
                    {
                        Debug.Log("IronSource.Agent.getAdvertiserId : " + uid);
                        Debug.Log("unity version" + IronSource.unityVersion());

                        IronSource.Agent.validateIntegration();
                    }

                    IronSource.Agent.setUserId(uid);

                    IronSourceSegment segment = new IronSourceSegment();

                    // Initialises IronSource with the configured id for the banner, rewarded video
                    // and interstitial units.
                    IronSource.Agent.init(QuaroRio.Settings.GetIronID(), IronSourceAdUnits.BANNER, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL);

                    IronSourceEvents.onBannerAdClickedEvent += () =>
                    {
                        Tracker.AdsEvents.Send(AdsEvent.bannerads_click, string.Empty);
                        TrackCounter.OnCounter(CountType.pro_bad_click);
                    };
                    // A loaded banner counts as shown: the callback stored by ShowBanner gets true
                    // and an impression is tracked.
                    IronSourceEvents.onBannerAdLoadedEvent += () =>
                    {
                        Ad.OnBannerSuccess();

                        Tracker.AdsEvents.Send(AdsEvent.bannerads_show, string.Empty);
                        TrackCounter.OnCounter(CountType.pro_bad_imp);
                    };
                    IronSourceEvents.onBannerAdLoadFailedEvent += (IronSourceError error) =>
                    {
                        Tracker.AdsEvents.Send(AdsEvent.bannerads_load_failed, string.Empty);

                        Ad.OnBannerError();
                    };
                    IronSourceEvents.onInterstitialAdReadyEvent += () =>
                    {
                    };
                    // A failed interstitial load resumes time without audio and ends any pending
                    // interstitial callbacks with false.
                    IronSourceEvents.onInterstitialAdLoadFailedEvent += (IronSourceError error) =>
                    {
                        Ad.OnResume();
                        Ad.OnInterstitialError();

                        Tracker.AdsEvents.Send(AdsEvent.fullads_load_failed, string.Empty);

                        if (QuaroRio.Settings.IsApplicationLogsDisabled() == false) Debug.Log("onInterstitialAdLoadFailedEvent : " + error.getDescription());
                    };
                    // A successful show fires the stored action with true first, so the open,
                    // click and close events that later call OnInterstitialError find no callback.
                    // It then pauses time without audio, tracks the impression, stamps the time
                    // and persists the first-interstitial flag that moves
                    // AreInterstitialConditionsMet into its second phase.
                    IronSourceEvents.onInterstitialAdShowSucceededEvent += () =>
                    {
                        Ad.OnInterstitialSuccess();
                        Ad.OnPause();

                        Tracker.AdsEvents.Send(AdsEvent.fullads_show, string.Empty);
                        TrackCounter.OnCounter(CountType.pro_fad_imp);

                        counters.lastInterstitialTime = Time.unscaledTime;
                        Storage.SetBool("Interstitial.FirstAppLaunch", true);
                        Storage.Save();
                    };
                    IronSourceEvents.onInterstitialAdRewardedEvent += () =>
                    {
                        Ad.OnResume();
                        Ad.OnInterstitialError();

                        Tracker.AdsEvents.Send(AdsEvent.fullads_finish, string.Empty);
                        TrackCounter.OnCounter(CountType.pro_fad_finish);
                    };
                    IronSourceEvents.onInterstitialAdShowFailedEvent += (IronSourceError error) =>
                    {
                        Ad.OnResume();
                        Ad.OnInterstitialError();

                        if (QuaroRio.Settings.IsApplicationLogsDisabled() == false) Debug.Log("onInterstitialAdShowFailedEvent : " + error.getDescription());
                    };
                    IronSourceEvents.onInterstitialAdClickedEvent += () =>
                    {
                        Ad.OnInterstitialError();

                        Tracker.AdsEvents.Send(AdsEvent.fullads_click, string.Empty);
                        TrackCounter.OnCounter(CountType.pro_fad_click);
                    };
                    // Opening pauses time and audio, and the closed handler below resumes both.
                    // Both also run the interstitial end path.
                    IronSourceEvents.onInterstitialAdOpenedEvent += () =>
                    {
                        Ad.OnInterstitialError();

                        Ad.OnPause(true);
                    };
                    IronSourceEvents.onInterstitialAdClosedEvent += () =>
                    {
                        Ad.OnResume(true);

                        Ad.OnInterstitialError();
                    };

                    // Opening a rewarded video pauses time and audio and tracks the impression
                    // with the current rewardType. The closed handler resumes both.
                    IronSourceEvents.onRewardedVideoAdOpenedEvent += () =>
                    {
                        Ad.OnPause(true);

                        Tracker.AdsEvents.Send(AdsEvent.videoads_show, Ad.rewardType.ToString());
                        TrackCounter.OnCounter(CountType.pro_rad_imp);
                    };
                    IronSourceEvents.onRewardedVideoAdClosedEvent += () =>
                    {
                        Ad.OnResume(true);
                    };
                    IronSourceEvents.onRewardedVideoAdClickedEvent += (IronSourcePlacement e) =>
                    {
                        Tracker.AdsEvents.Send(AdsEvent.videoads_click, Ad.rewardType.ToString());
                        TrackCounter.OnCounter(CountType.pro_rad_click);
                    };
                    IronSourceEvents.onRewardedVideoAdStartedEvent += () =>
                    {
                    };
                    IronSourceEvents.onRewardedVideoAdEndedEvent += () =>
                    {
                    };
                    // Runs the success path directly, without the 0.1 s deferral used on the AdMob
                    // side, then tracks and stamps lastRewardedVideoTime.
                    IronSourceEvents.onRewardedVideoAdRewardedEvent += (IronSourcePlacement e) =>
                    {
                        Ad.OnIncentivizedSuccess();

                        Tracker.AdsEvents.Send(AdsEvent.videoads_finish, Ad.rewardType.ToString());
                        TrackCounter.OnCounter(CountType.pro_rad_finish);

                        counters.lastRewardedVideoTime = Time.unscaledTime;
                    };
                    // A failed rewarded show ends pending callbacks with false. Tracking is sent
                    // both here and inside OnIncentivizedError.
                    IronSourceEvents.onRewardedVideoAdShowFailedEvent += (IronSourceError error) =>
                    {
                        Ad.OnIncentivizedError();

                        Tracker.AdsEvents.Send(AdsEvent.videoads_show_failed, string.Empty);

                        if (QuaroRio.Settings.IsApplicationLogsDisabled() == false) Debug.Log("onRewardedVideoAdShowFailedEvent : " + error.getDescription());
                    };
                    
                    break;
            }

            // Running the success paths here fires and clears any callbacks stored before Connect,
            // stamps lastInterstitialTime to now and zeroes the interstitial count. Under
            // FETCH_STATIC, it also requests interstitial and rewarded ads already.
            OnInterstitialSuccess();
            OnIncentivizedSuccess();
            OnBannerSuccess();

            // Initial preload for both fetch modes, so FETCH_DYNAMIC also starts with an
            // interstitial requested.
            switch (QuaroRio.Settings.GetInterstitialDisplay())
            {
                case InterstitialDisplaySettings.NONE:
                    break;
                case InterstitialDisplaySettings.STATIC:
                case InterstitialDisplaySettings.DYNAMIC:
                    switch (QuaroRio.Settings.GetInterstitialFetch())
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                        case FetchSettings.FETCH_STATIC:
                            Ad.Fetch(Type.INTERSTITIAL);
                            break;
                    }
                    break;
            }

            // Rewarded preload, made only when rewarded display is DISPLAY and a fetch mode is
            // set.
            switch (QuaroRio.Settings.GetIncentivizedDisplay())
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    switch (QuaroRio.Settings.GetIncentivizedFetch())
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                        case FetchSettings.FETCH_STATIC:
                            Ad.Fetch(Type.INCENTIVIZED);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Persists the change at once through Save.
        /// </summary>
        public static void Enable()
        {
            state = State.ENABLE;

            Save();
        }

        /// <summary>
        /// Hides the banner before the state changes. Hide is not gated by state, and once the
        /// state is DISABLE, Show no longer shows banners.
        /// </summary>
        public static void Disable()
        {
            Ad.Hide(Type.BANNER);

            state = State.DISABLE;

            Save();
        }

        /// <summary>
        /// Stores the enum as its int value, the same form the static initializer reads back.
        /// </summary>
        protected static void Save()
        {
            Storage.SetInt("states.ad", (int) state);
            Storage.Save();
        }

        /// <summary>
        /// Offline, only action is called with false, and proccess is not called. Online, every
        /// format except MEDIATIONS and INCENTIVIZED needs state ENABLE, so rewarded videos still
        /// work when ads are disabled. When the state gate blocks a show, action is never called.
        /// </summary>
        public static void Show(Type type, System.Action<bool> action = null, System.Action<bool> proccess = null)
        {
            switch (Internet.Status())
            {
                case Internet.Type.NONE :
                    if (action != null) action(false);
                    break;
                default :
                    switch (type)
                    {
                        case Type.MEDIATIONS:
                            Ad.ShowMediations();
                            break;
                        case Type.PROMOTION:
                            if (state == State.ENABLE) Ad.ShowPromotion(action);
                            break;
                        case Type.SQUARE:
                            if (state == State.ENABLE) Ad.ShowSquare();
                            break;
                        case Type.BANNER:
                            if (state == State.ENABLE) Ad.ShowBanner(action);
                            break;
                        case Type.INTERSTITIAL:
                            if (state == State.ENABLE) Ad.ShowInterstitial(action, proccess);
                            break;
                        case Type.INCENTIVIZED:
                            Ad.ShowIncentivized(action, proccess);
                            break;
                        case Type.VIDEO:
                            if (state == State.ENABLE) Ad.ShowVideo(action, proccess);
                            break;
                    }
                    break;
            }
        }
        /// <summary>
        /// Positioned overload used for squares only. Other types are ignored, and this overload
        /// does not check the network.
        /// </summary>
        public static void Show(Type type, double x, double y)
        {
            switch (type)
            {
                case Type.SQUARE:
                    if (state == State.ENABLE) Ad.ShowSquare(x, y);
                    break;
            }
        }

        /// <summary>
        /// Not gated by state or network, so it still works after Disable. Only the banner case
        /// leads to a vendor call, and only for IronSource.
        /// </summary>
        public static void Hide(Type type)
        {
            switch (type)
            {
                case Type.MEDIATIONS :
                    Ad.HideMediations();
                    break;
                case Type.PROMOTION:
                    Ad.HidePromotion();
                    break;
                case Type.SQUARE :
                    Ad.HideSquare();
                    break;
                case Type.BANNER :
                    Ad.HideBanner();
                    break;
                case Type.INTERSTITIAL :
                    Ad.HideInterstitial();
                    break;
                case Type.INCENTIVIZED :
                    Ad.HideIncentivized();
                    break;
                case Type.VIDEO :
                    Ad.HideVideo();
                    break;
            }
        }

        /// <summary>
        /// INCENTIVIZED is fetched even when ads are disabled. Of the gated types, only
        /// INTERSTITIAL leads to a vendor call here.
        /// </summary>
        public static void Fetch(Type type)
        {
            switch (type)
            {
                case Type.PROMOTION:
                    if (state == State.ENABLE) Ad.FetchPromotion();
                    break;
                case Type.SQUARE :
                    if (state == State.ENABLE) Ad.FetchSquare();
                    break;
                case Type.BANNER :
                    if (state == State.ENABLE) Ad.FetchBanner();
                    break;
                case Type.INTERSTITIAL :
                    if (state == State.ENABLE) Ad.FetchInterstitial();
                    break;
                case Type.INCENTIVIZED :
                    Ad.FetchIncentivized();
                    break;
                case Type.VIDEO :
                    if (state == State.ENABLE) Ad.FetchVideo();
                    break;
            }
        }

        /// <summary>
        /// MEDIATIONS always counts as available. Interstitial and rewarded availability come from
        /// the vendor SDKs, and promotion, square, banner and video report false.
        /// </summary>
        public static bool Available(Type type)
        {
            switch (type)
            {
                case Type.MEDIATIONS :
                    return true;
                case Type.PROMOTION :
                    return Ad.IsPromotionAvailable();
                case Type.SQUARE :
                    return Ad.IsSquareAvailable();
                case Type.BANNER :
                    return Ad.IsBannerAvailable();
                case Type.INTERSTITIAL :
                    return Ad.IsInterstitialAvailable();
                case Type.INCENTIVIZED :
                    return Ad.IsIncentivizedAvailable();
                case Type.VIDEO :
                    return Ad.IsVideoAvailable();
                default :
                    return false;
            }
        }

        /// <summary>
        /// SQUARE returns whether the square counter is 0. BANNER asks IronSource to display its
        /// loaded banner and still returns false. Every other type returns false.
        /// </summary>
        public static bool Display(Type type)
        {
            switch (type)
            {
                case Type.MEDIATIONS :
                    return false;
                case Type.PROMOTION :
                    return false;
                case Type.SQUARE :
                    return Ad.counters.square == 0;
                case Type.BANNER :
                    Ad.DisplayBanner();
                    return false;
                case Type.INTERSTITIAL :
                    return false;
                case Type.INCENTIVIZED :
                    return false;
                case Type.VIDEO :
                    return false;
                default :
                    return false;
            }
        }

        // Internal

        private static void ShowMediations()
        {
        }

        /// <summary>
        /// Only stores the callback. OnPromotionSuccess or OnPromotionError fires it later.
        /// </summary>
        private static void ShowPromotion(System.Action<bool> action)
        {
            Ad.actions.promotion = action;
        }

        private static void ShowSquare(double x = 0f, double y = 0f)
        {
            switch (QuaroRio.Settings.GetSquareDisplay())
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    break;
                case DisplaySettings.CUSTOM:
                    break;
            }
        }

        /// <summary>
        /// Counts the attempt before loading, so the static hooks will not request another banner
        /// before the next Connect, even if this load fails. IronSource loads a SMART banner at the
        /// bottom, and its loaded or failed event fires the stored callback.
        /// </summary>
        private static void ShowBanner(System.Action<bool> action)
        {
            counters.banner++;
            
            Ad.actions.banner = action;

            switch (QuaroRio.Settings.GetVendor())
            {
                case QuaroRio.Settings.Vendor.IRON :
                    IronSource.Agent.loadBanner(IronSourceBannerSize.SMART, IronSourceBannerPosition.BOTTOM);
                    break;
                case QuaroRio.Settings.Vendor.ADMOB :
                    break;
            }
        }

        /// <summary>
        /// Stores the callbacks and tracks entry, then works through two switches. The first
        /// signals the start of a dynamic wait with proccess(true) for both vendors. The second
        /// performs the vendor-specific show.
        /// </summary>
        private static void ShowInterstitial(System.Action<bool> action, System.Action<bool> proccess)
        {
            Ad.actions.interstitial = action;
            Ad.proccess.interstitial = proccess;

            Tracker.AdsEvents.Send(AdsEvent.fullads_enter, string.Empty);

            switch (QuaroRio.Settings.GetVendor())
            {
                case QuaroRio.Settings.Vendor.ADMOB :
                case QuaroRio.Settings.Vendor.IRON :
                    switch (QuaroRio.Settings.GetInterstitialFetch())
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            if (Ad.proccess.interstitial != null) Ad.proccess.interstitial(true);
                            break;
                    }
                    break;
            }

            switch (QuaroRio.Settings.GetVendor())
            {
                case QuaroRio.Settings.Vendor.ADMOB :
                    switch (QuaroRio.Settings.GetInterstitialFetch())
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            // When Firebase.Parameters returns 1 for "cpro", the controller's
                            // ShowCpro is used instead of the AdMob interstitial. Its completion
                            // ends the attempt through OnInterstitialError, so the caller gets
                            // false. In FETCH_STATIC the counters are reset first, just as a shown
                            // interstitial would reset them.
                            if (Firebase.Parameters.GetInt("cpro", 0) == 1)
                            {
                                counters.lastInterstitialTime = Time.unscaledTime;
                                counters.interstitial = 0;

                                QuaroRio.Settings.GetController().ShowCpro(1, (bool a) =>
                                {
                                    Ad.OnInterstitialError();
                                });

                                break;
                            }

                            // Shows the preloaded ad and requests the next one at once.
                            // FetchInterstitial assigns a new instance to the interstitial field.
                            if (Available(Type.INTERSTITIAL) == true)
                            {
                                interstitial.Show();

                                Ad.Fetch(Type.INTERSTITIAL);
                            }
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            if (Firebase.Parameters.GetInt("cpro", 0) == 1)
                            {
                                QuaroRio.Settings.GetController().ShowCpro(1, (bool a) =>
                                {
                                    Ad.OnInterstitialError();
                                });

                                break;
                            }

                            // Starts two parallel sequences, both named
                            // "telretor.ad.interstitial". One is a 2 s timeout that ends the
                            // attempt through OnInterstitialError. The other first checks after
                            // 0.5 s and then either shows, fetches the next ad and calls StopTween
                            // with that name, or tracks a retry and fetches again. It waits 1 s
                            // between passes, with a loop count of 1.
                            QuaroRio.Settings.GetController().Spawn(
                                QuaroRio.Settings.GetController().Sequence(
                                    Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 2),
                                    Tweener_Misc.Finish(QuaroRio.Settings.GetController(), () =>
                                    {
                                        Ad.OnInterstitialError();
                                    }),
                                    Tweener_Misc.Name(QuaroRio.Settings.GetController(), "telretor.ad.interstitial")
                                ),
                                QuaroRio.Settings.GetController().Sequence(
                                    Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 0.5f),
                                    Tweener_Misc.Finish(QuaroRio.Settings.GetController(), () =>
                                    {
                                        if (Available(Type.INTERSTITIAL) == true)
                                        {
                                            interstitial.Show();

                                            Ad.Fetch(Type.INTERSTITIAL);

                                            QuaroRio.Settings.GetController().StopTween("telretor.ad.interstitial");
                                        }
                                        else
                                        {
                                            Tracker.AdsEvents.Send(AdsEvent.fullads_retry, string.Empty);

                                            Fetch(Type.INTERSTITIAL);
                                        }
                                    }),
                                    Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 1),
                                    Tweener_Misc.Loops(QuaroRio.Settings.GetController(), 1, LoopType.Restart),
                                    Tweener_Misc.Name(QuaroRio.Settings.GetController(), "telretor.ad.interstitial")
                                )
                            );
                            break;
                    }
                    break;
                case QuaroRio.Settings.Vendor.IRON :
                    switch (QuaroRio.Settings.GetInterstitialFetch())
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            if (Available(Type.INTERSTITIAL) == true)
                            {
                                IronSource.Agent.showInterstitial();
                            }
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            // Same poll-and-timeout pattern as AdMob, with a 10 s timeout and a
                            // loop count of 5. No fetch follows the show here, because IronSource
                            // holds its own loaded interstitial.
                            QuaroRio.Settings.GetController().Spawn(
                                QuaroRio.Settings.GetController().Sequence(
                                    Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 10),
                                    Tweener_Misc.Finish(QuaroRio.Settings.GetController(), () =>
                                    {
                                        Ad.OnInterstitialError();
                                    }),
                                    Tweener_Misc.Name(QuaroRio.Settings.GetController(), "telretor.ad.interstitial")
                                ),
                                QuaroRio.Settings.GetController().Sequence(
                                    Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 0.5f),
                                    Tweener_Misc.Finish(QuaroRio.Settings.GetController(), () =>
                                    {
                                        if (Available(Type.INTERSTITIAL) == true)
                                        {
                                            IronSource.Agent.showInterstitial();

                                            QuaroRio.Settings.GetController().StopTween("telretor.ad.interstitial");
                                        }
                                        else
                                        {
                                            Tracker.AdsEvents.Send(AdsEvent.fullads_retry, string.Empty);

                                            Fetch(Type.INTERSTITIAL);
                                        }
                                    }),
                                    Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 1),
                                    Tweener_Misc.Loops(QuaroRio.Settings.GetController(), 5, LoopType.Restart),
                                    Tweener_Misc.Name(QuaroRio.Settings.GetController(), "telretor.ad.interstitial")
                                )
                            );
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Rewarded version of ShowInterstitial: stores the callbacks, tracks entry, signals
        /// proccess(true) under FETCH_DYNAMIC, then shows per vendor. Under FETCH_STATIC, an ad
        /// that is not loaded means nothing is shown and the stored action stays pending.
        /// </summary>
        private static void ShowIncentivized(System.Action<bool> action, System.Action<bool> proccess)
        {
            Ad.actions.incentivized = action;
            Ad.proccess.incentivized = proccess;

            Tracker.AdsEvents.Send(AdsEvent.videoads_enter, string.Empty);

            switch (QuaroRio.Settings.GetVendor())
            {
                case QuaroRio.Settings.Vendor.ADMOB :
                case QuaroRio.Settings.Vendor.IRON :
                    switch (QuaroRio.Settings.GetIncentivizedFetch())
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            if (Ad.proccess.incentivized != null) Ad.proccess.incentivized(true);
                            break;
                    }
                    break;
            }

            switch (QuaroRio.Settings.GetVendor())
            {
                case QuaroRio.Settings.Vendor.ADMOB :
                    switch (QuaroRio.Settings.GetIncentivizedFetch())
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            if (Available(Type.INCENTIVIZED) == true)
                            {
                                rewardBasedVideo.Show();
                            }
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            // Shows at once when an ad is loaded. Otherwise it starts two tweens
                            // named "telretor.ad.incentivized": a 10 s timeout that calls
                            // OnIncentivizedError, and a 1 s poll that either shows and stops the
                            // tweens or tracks a retry and refetches. The poll has a loop count of
                            // 5.
                            if (Available(Type.INCENTIVIZED) == true)
                            {
                                rewardBasedVideo.Show();
                            }
                            else
                            {
                                QuaroRio.Settings.GetController().Spawn(
                                    QuaroRio.Settings.GetController().Sequence(
                                        Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 10),
                                        Tweener_Misc.Finish(QuaroRio.Settings.GetController(), () =>
                                        {
                                            Ad.OnIncentivizedError();
                                        }),
                                        Tweener_Misc.Name(QuaroRio.Settings.GetController(), "telretor.ad.incentivized")
                                    ),
                                    QuaroRio.Settings.GetController().Sequence(
                                        Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 1),
                                        Tweener_Misc.Finish(QuaroRio.Settings.GetController(), () =>
                                        {
                                            if (Available(Type.INCENTIVIZED) == true)
                                            {
                                                rewardBasedVideo.Show();

                                                QuaroRio.Settings.GetController().StopTween("telretor.ad.incentivized");
                                            }
                                            else
                                            {
                                                Tracker.AdsEvents.Send(AdsEvent.videoads_retry, string.Empty);

                                                Ad.Fetch(Type.INCENTIVIZED);
                                            }
                                        }),
                                        Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 1),
                                        Tweener_Misc.Loops(QuaroRio.Settings.GetController(), 5, LoopType.Restart),
                                        Tweener_Misc.Name(QuaroRio.Settings.GetController(), "telretor.ad.incentivized")
                                    )
                                );
                            }
                            break;
                    }
                    break;
                case QuaroRio.Settings.Vendor.IRON :
                    switch (QuaroRio.Settings.GetIncentivizedFetch())
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            if (Available(Type.INCENTIVIZED) == true)
                            {
                                IronSource.Agent.showRewardedVideo();
                            }
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            // Same as the AdMob dynamic path. Here, Fetch(Type.INCENTIVIZED)
                            // reaches FetchIncentivized, which makes no call for the IRON vendor.
                            if (Available(Type.INCENTIVIZED) == true)
                            {
                                IronSource.Agent.showRewardedVideo();
                            }
                            else
                            {
                                QuaroRio.Settings.GetController().Spawn(
                                    QuaroRio.Settings.GetController().Sequence(
                                        Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 10),
                                        Tweener_Misc.Finish(QuaroRio.Settings.GetController(), () =>
                                        {
                                            Ad.OnIncentivizedError();
                                        }),
                                        Tweener_Misc.Name(QuaroRio.Settings.GetController(), "telretor.ad.incentivized")
                                    ),
                                    QuaroRio.Settings.GetController().Sequence(
                                        Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 1),
                                        Tweener_Misc.Finish(QuaroRio.Settings.GetController(), () =>
                                        {
                                            if (Available(Type.INCENTIVIZED) == true)
                                            {
                                                IronSource.Agent.showRewardedVideo();

                                                QuaroRio.Settings.GetController().StopTween("telretor.ad.incentivized");
                                            }
                                            else
                                            {
                                                Tracker.AdsEvents.Send(AdsEvent.videoads_retry, string.Empty);

                                                Fetch(Type.INCENTIVIZED);
                                            }
                                        }),
                                        Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 1),
                                        Tweener_Misc.Loops(QuaroRio.Settings.GetController(), 5, LoopType.Restart),
                                        Tweener_Misc.Name(QuaroRio.Settings.GetController(), "telretor.ad.incentivized")
                                    )
                                );
                            }
                            break;
                    }
                    break;
            }
        }

        private static void ShowVideo(System.Action<bool> action, System.Action<bool> proccess)
        {
        }

        private static void HideMediations()
        {
        }

        private static void HidePromotion()
        {
        }

        private static void HideSquare()
        {
        }

        /// <summary>
        /// Only the IronSource banner has a hide call; the ADMOB case does nothing.
        /// </summary>
        private static void HideBanner()
        {
            switch (QuaroRio.Settings.GetVendor())
            {
                case QuaroRio.Settings.Vendor.IRON :
                    IronSource.Agent.hideBanner();
                    break;
                case QuaroRio.Settings.Vendor.ADMOB :
                    break;
            }
        }

        private static void HideInterstitial()
        {
            switch (QuaroRio.Settings.GetVendor())
            {
            }
        }

        private static void HideIncentivized()
        {
            switch (QuaroRio.Settings.GetVendor())
            {
            }
        }

        private static void HideVideo()
        {
            switch (QuaroRio.Settings.GetVendor())
            {
            }
        }

        private static void FetchPromotion()
        {
            switch (QuaroRio.Settings.GetPublisher())
            {
            }
        }

        private static void FetchSquare()
        {
            switch (QuaroRio.Settings.GetPublisher())
            {
            }
        }

        private static void FetchBanner()
        {
            switch (QuaroRio.Settings.GetVendor())
            {
                case QuaroRio.Settings.Vendor.IRON :
                    break;
            }
        }

        /// <summary>
        /// IronSource loads into its own SDK state. AdMob builds a new InterstitialAd on every
        /// call, attaches handlers to that instance and requests it with the AdRequest built below.
        /// </summary>
        private static void FetchInterstitial()
        {
            switch (QuaroRio.Settings.GetVendor())
            {
                case QuaroRio.Settings.Vendor.IRON :
                    Tracker.AdsEvents.Send(AdsEvent.fullads_load, string.Empty);

                    IronSource.Agent.loadInterstitial();
                    break;
                case QuaroRio.Settings.Vendor.ADMOB :
                    Tracker.AdsEvents.Send(AdsEvent.fullads_load, string.Empty);

                    interstitial = new InterstitialAd(QuaroRio.Settings.GetAdmobSettings().interstitial);
                    // A completed load is treated as the interstitial moment for timing. It stamps
                    // the time, zeroes the game count, closes the progress callback and persists
                    // the first-interstitial flag. Under FETCH_STATIC, a load follows each show,
                    // so this restarts the interval at the load rather than at the show.
                    interstitial.OnAdLoaded += (object sender, EventArgs args) =>
                    {
                        counters.lastInterstitialTime = Time.unscaledTime;
                        counters.interstitial = 0;
                        if (Ad.proccess.interstitial != null)
                        {
                            Ad.proccess.interstitial(false);
                            Ad.proccess.interstitial = null;
                        }

                        Storage.SetBool("Interstitial.FirstAppLaunch", true);
                        Storage.Save();
                    };
                    // A failed load destroys the ad and ends pending callbacks with false. The
                    // time is stamped again and the count zeroed, so the next attempt waits a full
                    // interval or frequency.
                    interstitial.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) =>
                    {
                        interstitial.Destroy();

                        Ad.OnInterstitialError();

                        counters.lastInterstitialTime = Time.unscaledTime;
                        counters.interstitial = 0;
                    };
                    interstitial.OnAdOpening += (object sender, EventArgs args) =>
                    {
                    };
                    // After a 0.1 s deferral, close resumes time without audio, destroys the
                    // interstitial and runs OnInterstitialError, which fires any still-pending
                    // callbacks with false.
                    interstitial.OnAdClosed += (object sender, EventArgs args) =>
                    {
                        QuaroRio.Settings.GetController().Sequence(
                            Tweener_Delay.Delay(QuaroRio.Settings.GetController(), 0.1f),
                            Tweener_Misc.Finish(QuaroRio.Settings.GetController(), () =>
                            {
                                Ad.OnResume();

                                interstitial.Destroy();

                                Ad.OnInterstitialError();
                            })
                        );
                    };
                    // Leaving the app through the ad destroys it and ends the attempt the same way
                    // as a close, without the deferral or a resume.
                    interstitial.OnAdLeavingApplication += (object sender, EventArgs args) =>
                    {
                        interstitial.Destroy();

                        Ad.OnInterstitialError();
                    };

                    AdRequest request = new AdRequest.Builder().AddTestDevice("TEST_DEVICE_ID").Build();
                    interstitial.LoadAd(request);
                    break;
            }
        }

        /// <summary>
        /// Only AdMob makes an explicit rewarded load. The request goes to the shared
        /// RewardBasedVideoAd singleton with the rewarded unit id from the AdMob settings.
        /// </summary>
        private static void FetchIncentivized()
        {
            switch (QuaroRio.Settings.GetVendor())
            {
                case QuaroRio.Settings.Vendor.ADMOB :
                    AdRequest request = new AdRequest.Builder().AddTestDevice("TEST_DEVICE_ID").Build();
                    RewardBasedVideoAd.Instance.LoadAd(request, QuaroRio.Settings.GetAdmobSettings().rewardedVideo);
                    break;
            }
        }

        private static void FetchVideo()
        {
        }

        /// <summary>
        /// Promotion, square, banner and video report false here, so Available returns false for
        /// them and the square show in OnFinish depends on this result.
        /// </summary>
        private static bool IsPromotionAvailable()
        {
            return false;
        }

        private static bool IsSquareAvailable()
        {
            return false;
        }

        private static bool IsBannerAvailable()
        {
            return false;
        }

        /// <summary>
        /// AdMob needs both an instance and a completed load. Before the first ADMOB fetch the
        /// field is null, which gives false.
        /// </summary>
        private static bool IsInterstitialAvailable()
        {
            switch (QuaroRio.Settings.GetVendor())
            {
                case QuaroRio.Settings.Vendor.IRON :
                    return IronSource.Agent.isInterstitialReady();
                case QuaroRio.Settings.Vendor.ADMOB :
                    return interstitial != null && interstitial.IsLoaded();
                default :
                    return false;
            }
        }

        /// <summary>
        /// Returns false whenever rewarded display is not DISPLAY, whatever the vendor has loaded.
        /// Under such a setting, ShowIncentivized therefore shows nothing.
        /// </summary>
        private static bool IsIncentivizedAvailable()
        {
            switch (QuaroRio.Settings.GetIncentivizedDisplay())
            {
                case DisplaySettings.NONE :
                    break;
                case DisplaySettings.DISPLAY :
                    switch (QuaroRio.Settings.GetVendor())
                    {
                        case QuaroRio.Settings.Vendor.IRON :
                            return IronSource.Agent.isRewardedVideoAvailable();
                        case QuaroRio.Settings.Vendor.ADMOB :
                            return RewardBasedVideoAd.Instance.IsLoaded();
                    }
                    break;
            }

            return false;
        }

        private static bool IsVideoAvailable()
        {
            return false;
        }

        /// <summary>
        /// Reached only through Display(Type.BANNER). IronSource displays the banner that
        /// ShowBanner loaded, and the ADMOB case does nothing.
        /// </summary>
        private static void DisplayBanner()
        {
            switch (QuaroRio.Settings.GetVendor())
            {
                case QuaroRio.Settings.Vendor.IRON :
                    IronSource.Agent.displayBanner();

                    break;
                case QuaroRio.Settings.Vendor.ADMOB :
                    break;
            }
        }
    }
}
