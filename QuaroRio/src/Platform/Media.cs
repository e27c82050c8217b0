namespace QuaroRio.Platform
{
	/// <summary>
	/// Opens the store and social pages named in the settings' links.
	/// </summary>
	public static class Media
	{
		public static void OpenReview() { UnityEngine.Application.OpenURL(string.Format(QuaroRio.Settings.GetLinks().store, QuaroRio.Settings.GetLinks().bundle)); }
		public static void OpenFacebook() { UnityEngine.Application.OpenURL(QuaroRio.Settings.GetLinks().facebook); }
		public static void OpenTwitter() { UnityEngine.Application.OpenURL(QuaroRio.Settings.GetLinks().twitter); }
		public static void OpenInstagram() { UnityEngine.Application.OpenURL(QuaroRio.Settings.GetLinks().instagram); }
		public static void OpenPublisherFacebook() { UnityEngine.Application.OpenURL(QuaroRio.Settings.GetLinks().publisherFacebook); }
		public static void OpenPublisherTwitter() { UnityEngine.Application.OpenURL(QuaroRio.Settings.GetLinks().publisherTwitter); }
		public static void OpenPublisherInstagram() { UnityEngine.Application.OpenURL(QuaroRio.Settings.GetLinks().publisherInstagram); }
		public static void OpenPublisherYoutube() { UnityEngine.Application.OpenURL(QuaroRio.Settings.GetLinks().publisherYoutube); }

		/// <summary>
		/// The store page of another application. The store link is keyed by bundle; id is the
		/// numeric id other stores use.
		/// </summary>
		public static void OpenApplication(string id, string bundle)
		{
			UnityEngine.Application.OpenURL(string.Format(QuaroRio.Settings.GetLinks().store, bundle));
		}
	}
}
