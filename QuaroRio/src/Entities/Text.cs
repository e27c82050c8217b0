using System;
using UnityEngine;
using TMPro;

namespace QuaroRio.Entities
{
	/**
	 *  \brief Text: writes the TextMeshProUGUI beside it.
	 */
	[RequireComponent(typeof(TextMeshProUGUI))]
	public class Text : QuaroRio.Node
	{
		/// <summary>
		/// Composite format for SetData ("{0}/{1}"); when empty the values are joined with spaces.
		/// </summary>
		public string format;

		public void SetData(params int[] values)
		{
			SetData(Array.ConvertAll(values, value => value.ToString()));
		}
		public void SetData(params string[] values)
		{
			SetText(string.IsNullOrEmpty(format) ? string.Join(" ", values) : string.Format(format, values));
		}
		public void SetText(string text)
		{
			GetComponent<TextMeshProUGUI>().text = text;
		}
	}
}
