namespace QuaroRio.Core
{
	/// <summary>
	/// Integer and random helpers. Random bounds are inclusive for int, as in Random(0, 2) giving 0, 1
	/// or 2.
	/// </summary>
	public class Math
	{
		/// <summary>
		/// The middle of the three values, so Range(value, min, max) and Range(min, value, max) both
		/// clamp value into [min, max].
		/// </summary>
		public static int Range(int a, int b, int c)
		{
			return Max(Min(a, b), Min(Max(a, b), c));
		}

		public static int Random(int min, int max)
		{
			return UnityEngine.Random.Range(min, max + 1);
		}

		public static float Random(float min, float max)
		{
			return UnityEngine.Random.Range(min, max);
		}

		public static double Random(double min, double max)
		{
			return UnityEngine.Random.Range((float)min, (float)max);
		}

		/// <summary>
		/// True with the given chance in percent: Probably(20) is true about one time in five.
		/// </summary>
		public static bool Probably(int percent)
		{
			return Random(1, 100) <= percent;
		}

		public static float Abs(float value)
		{
			return value < 0 ? -value : value;
		}

		public static int Min(int a, int b)
		{
			return a < b ? a : b;
		}

		public static int Max(int a, int b)
		{
			return a > b ? a : b;
		}
	}
}

namespace QuaroRio
{
	/// <summary>
	/// The same helpers under the plain name the QuaroRio namespaces reach.
	/// </summary>
	public class Math : Core.Math
	{
	}
}
