/*
 * Holds the scene's tuning values for ads, tracking, song content, layout and links, and exposes
 * them through static getters, so code without a reference can read them. Awake stores the
 * component in one shared static field, and every getter dereferences that field. No getter may
 * run before some Settings has woken, and if a scene has several, whichever woke last answers.
 * Values saved in the scene replace the field initialisers.
 */
using UnityEngine;

namespace QuaroRio
{
	/// <summary>
	/// The scene's settings object. Awake registers it, and the static getters read that instance.
	/// The field initialisers are the defaults when the scene leaves a value unset.
	/// </summary>
	public class Settings : MonoBehaviour
	{
		public enum Vendor { ADMOB, IRON }

		/// <summary>
		/// Serializable, so the nested fields are edited and saved in the inspector as one group
		/// under the admob field.
		/// </summary>
		[System.Serializable]
		public class Admob
		{
			public string appId = "admob.application";
			public string interstitial = "admob.interstitial";
			public string rewardedVideo = "admob.rewarded";
		}

		/// <summary>
		/// store is a format whose {0} is a bundle id; bundle is this game's own.
		/// </summary>
		[System.Serializable]
		public class Links
		{
			public string store = "https://play.google.com/store/apps/details?id={0}";
			public string bundle = "com.quarorio.application";
			public string facebook = "https://www.facebook.com/";
			public string twitter = "https://twitter.com/";
			public string instagram = "https://www.instagram.com/";
			public string publisherFacebook = "https://www.facebook.com/";
			public string publisherTwitter = "https://twitter.com/";
			public string publisherInstagram = "https://www.instagram.com/";
			public string publisherYoutube = "https://www.youtube.com/";
		}

		[Header("Ads")]
		public Vendor vendor = Vendor.IRON;
		public string publisher = "quarorio";
		/// <summary>
		/// Only the interstitial, incentivized, banner and square parts are filled here, and square
		/// only with its frequency; other parts get their values from their own types or from the
		/// scene.
		/// </summary>
		public Platform.Ad.Settings ad = new Platform.Ad.Settings
		{
			interstitial = new Platform.Ad.InterstitialSettings
			{
				display = Platform.Ad.InterstitialDisplaySettings.STATIC,
				fetch = Platform.Ad.FetchSettings.FETCH_DYNAMIC,
				frequency = 3,
				delayBeforeFirst = 30,
				delayInterval = 60,
				delayLastRewardedVideo = 30
			},
			incentivized = new Platform.Ad.IncentivizedSettings
			{
				display = Platform.Ad.DisplaySettings.DISPLAY,
				fetch = Platform.Ad.FetchSettings.FETCH_DYNAMIC
			},
			banner = new Platform.Ad.BannerSettings { display = Platform.Ad.BannerDisplaySettings.STATIC_GAME },
			square = new Platform.Ad.SquareSettings { frequency = 3 }
		};
		/// <summary>
		/// Admob and Links are classes, so GetAdmobSettings and GetLinks return the live objects,
		/// and a caller's change is seen by every later read.
		/// </summary>
		public Admob admob = new Admob();
		public string iron = "iron.application";

		[Header("Tracking")]
		public Platform.Tracker.Settings tracker = new Platform.Tracker.Settings { firebase = true, unity = true };
		public bool applicationLogsDisabled = false;

		/// <summary>
		/// The remote parameter that may hold the song list.
		/// </summary>
		[Header("Content")]
		public string songConfig = "song_config";
		/// <summary>
		/// Where the song files are fetched from; by default the Songs folder shipped with the game.
		/// </summary>
		public string songServer = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "Songs");
		public float designResolutionWidth = 800;
		public Links links = new Links();

		[Header("References")]
		public QuaroRio.Application.Controller controller;

		/// <summary>
		/// Null until the first Awake, and replaced by each later one; all static getters read it.
		/// </summary>
		protected static Settings instance;

		/// <summary>
		/// Unity runs Awake on the objects present at scene load before any of their Start calls,
		/// so Start code such as Controller.Start can already use the getters.
		/// </summary>
		private void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// Each getter reads the instance at call time, so a value changed during play is seen on
		/// the next call rather than cached.
		/// </summary>
		public static Vendor GetVendor() { return instance.vendor; }
		public static string GetPublisher() { return instance.publisher; }
		public static Admob GetAdmobSettings() { return instance.admob; }
		public static string GetIronID() { return instance.iron; }

		/// <summary>
		/// ad.promotion and ad.square.display are not set by the initialiser above; these two
		/// getters return whatever the scene or their types supply.
		/// </summary>
		public static Platform.Ad.DisplaySettings GetPromotionDisplay() { return instance.ad.promotion.display; }
		public static Platform.Ad.BannerDisplaySettings GetBannerDisplay() { return instance.ad.banner.display; }
		public static Platform.Ad.DisplaySettings GetSquareDisplay() { return instance.ad.square.display; }
		public static int GetSquareFrequency() { return instance.ad.square.frequency; }
		public static Platform.Ad.InterstitialDisplaySettings GetInterstitialDisplay() { return instance.ad.interstitial.display; }
		public static Platform.Ad.FetchSettings GetInterstitialFetch() { return instance.ad.interstitial.fetch; }
		/// <summary>
		/// With the defaults above, this returns 30, the interval 60, the frequency 3 and the
		/// rewarded-video delay 30.
		/// </summary>
		public static int GetInterstitialBeforeFirst() { return instance.ad.interstitial.delayBeforeFirst; }
		public static int GetInterstitialInterval() { return instance.ad.interstitial.delayInterval; }
		public static int GetInterstitialFrequency() { return instance.ad.interstitial.frequency; }
		public static int GetInterstitialLastRewardedVideo() { return instance.ad.interstitial.delayLastRewardedVideo; }
		public static Platform.Ad.DisplaySettings GetIncentivizedDisplay() { return instance.ad.incentivized.display; }
		public static Platform.Ad.FetchSettings GetIncentivizedFetch() { return instance.ad.incentivized.fetch; }

		/// <summary>
		/// Returns the tracker settings object itself; by default both the firebase and unity flags
		/// are true.
		/// </summary>
		public static Platform.Tracker.Settings GetTrackerSettings() { return instance.tracker; }
		public static bool IsApplicationLogsDisabled() { return instance.applicationLogsDisabled; }

		public static string GetSongConfig() { return instance.songConfig; }
		public static string GetSongServer() { return instance.songServer; }
		public static float GetDesignResolutionWidth() { return instance.designResolutionWidth; }
		public static Links GetLinks() { return instance.links; }

		/// <summary>
		/// Returns the controller assigned in the scene, or null when the reference was left empty.
		/// </summary>
		public static QuaroRio.Application.Controller GetController() { return instance.controller; }
	}
}
