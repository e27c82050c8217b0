using System;
using System.Collections.Generic;
using System.Globalization;
using Firebase.RemoteConfig;
using QuaroRio.Core;

namespace QuaroRio.Platform.Firebase
{
	/// <summary>
	/// Remote parameters. A value comes from the remote config when it holds the key, else from the
	/// defaults shipped in Resources/parameters.json, else from the caller's default.
	/// </summary>
	public static class Parameters
	{
		[Serializable]
		public class Entry
		{
			public string key;
			public string value;
		}

		[Serializable]
		public class Defaults
		{
			public List<Entry> parameters;
		}

		/// <summary>
		/// True once the remote config is ready; analytics wait for it.
		/// </summary>
		public static bool firebaseLoaded = FirebaseRemoteConfig.FetchAndActivate();

		private static List<Entry> defaults = Json.Get<Defaults>("parameters").parameters;

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value = Get(key);
			return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue = 0.0f)
		{
			string value = Get(key);
			return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key) ?? defaultValue;
		}

		private static string Get(string key)
		{
			string value;
			if (FirebaseRemoteConfig.TryGetValue(key, out value)) return value;

			Entry entry = defaults.Find(e => e.key == key);
			return entry == null ? null : entry.value;
		}
	}
}
