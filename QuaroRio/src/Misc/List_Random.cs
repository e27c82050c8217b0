using System.Collections.Generic;

namespace QuaroRio
{
	public static class List_Random
	{
		/// <summary>
		/// One element picked at random; the list must not be empty.
		/// </summary>
		public static T Random<T>(this List<T> list)
		{
			return list[UnityEngine.Random.Range(0, list.Count)];
		}
	}
}
