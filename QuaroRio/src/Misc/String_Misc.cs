using System.Linq;

namespace QuaroRio
{
	public static class String_Misc
	{
		/// <summary>
		/// Splits on separator and trims each part: "1, 2 ;3" split on ',' gives "1", "2 ;3".
		/// </summary>
		public static string[] TrimSplit(this string value, char separator)
		{
			return value.Split(separator).Select(part => part.Trim()).ToArray();
		}

		public static int ToInt(this string value)
		{
			return int.Parse(value);
		}
	}
}
