namespace QuaroRio.Platform
{
	/// <summary>
	/// Lifetime counters sent with every tracked event as user properties. Each is saved under
	/// "counter." plus its name.
	/// </summary>
	public static class TrackCounter
	{
		public static int GetCounter(CountType type)
		{
			return Storage.GetInt("counter." + type);
		}

		/// <summary>
		/// Counts one more.
		/// </summary>
		public static void OnCounter(CountType type)
		{
			UpdateCounter(type, GetCounter(type) + 1);
		}

		public static void UpdateCounter(CountType type, int value)
		{
			Storage.SetInt("counter." + type, value);
			Storage.Save();
		}
	}
}
