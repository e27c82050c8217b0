using UnityEngine;

namespace QuaroRio.Core
{
	public static class Json
	{
		/// <summary>
		/// Reads the JSON text asset shipped under Resources with the given name into a new T.
		/// </summary>
		public static T Get<T>(string resourceName)
		{
			return JsonUtility.FromJson<T>(UnityEngine.Resources.Load<TextAsset>(resourceName).text);
		}
	}
}
