using System.Collections.Generic;
using System.Linq;

namespace QuaroRio
{
	public static class Dictionary_Misc
	{
		/// <summary>
		/// The entries on one line: {a: 1, b: 2} with "=" and ',' gives "a=1,b=2".
		/// </summary>
		public static string ToStringFlattened(this Dictionary<string, string> dictionary, string keyValueSeparator, char entrySeparator)
		{
			return string.Join(entrySeparator.ToString(), dictionary.Select(entry => entry.Key + keyValueSeparator + entry.Value));
		}
	}
}
