using UnityEngine;

namespace QuaroRio.Core
{
	public class Storage
	{
		/// <summary>
		/// Values kept on the device through PlayerPrefs. A bool is stored as the int 1 or 0, and a
		/// missing key reads as 0 or false. Writes reach the disk on Save.
		/// </summary>
		public class Local
		{
			public static int GetInt(string key)
			{
				return PlayerPrefs.GetInt(key);
			}

			public static void SetInt(string key, int value)
			{
				PlayerPrefs.SetInt(key, value);
			}

			public static bool GetBool(string key)
			{
				return PlayerPrefs.GetInt(key) == 1;
			}

			public static void SetBool(string key, bool value)
			{
				PlayerPrefs.SetInt(key, value ? 1 : 0);
			}

			public static bool HasKey(string key)
			{
				return PlayerPrefs.HasKey(key);
			}

			public static void Save()
			{
				PlayerPrefs.Save();
			}
		}
	}
}

namespace QuaroRio
{
	/// <summary>
	/// The local storage under the plain name the QuaroRio namespaces reach.
	/// </summary>
	public class Storage : Core.Storage.Local
	{
	}
}
