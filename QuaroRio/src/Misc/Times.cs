using System;

namespace QuaroRio.Misc
{
	/// <summary>
	/// Times are whole seconds since the Unix epoch: the system clock at start-up advanced by the
	/// engine's real time since then, so the clock runs with the frames. The *Left helpers
	/// split the time remaining until a moment into hours, minutes and seconds; once the moment has
	/// passed they turn negative.
	/// </summary>
	public class Times
	{
		static readonly int start = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

		public static int Now()
		{
			return start + (int)UnityEngine.Time.realtimeSinceStartup;
		}

		public static int Hours(int hours)
		{
			return hours * 3600;
		}

		public static int Minutes(int minutes)
		{
			return minutes * 60;
		}

		public static int HoursLeft(int time)
		{
			return (time - Now()) / 3600;
		}

		public static int MinutesLeft(int time)
		{
			return (time - Now()) / 60 % 60;
		}

		public static int SecondsLeft(int time)
		{
			return (time - Now()) % 60;
		}

		/// <summary>
		/// Two digits at least: 5 gives "05".
		/// </summary>
		public static string Decorate(int value)
		{
			return value.ToString("00");
		}

		/// <summary>
		/// True when the time saved under storageKey is at least the given hours ago. A key never
		/// saved reads as 0, long ago.
		/// </summary>
		public static bool HoursElapsedSince(string storageKey, int hours)
		{
			return Now() - Storage.GetInt(storageKey) >= Hours(hours);
		}
	}
}

namespace QuaroRio
{
	/// <summary>
	/// The time helpers under the plain name the QuaroRio namespaces reach.
	/// </summary>
	public class Times : Misc.Times
	{
	}
}
