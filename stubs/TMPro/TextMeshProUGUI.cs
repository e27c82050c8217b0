// Stands in for TextMeshPro's TextMeshProUGUI: the text component of a UI label, kept as plain state.
using UnityEngine;

namespace TMPro
{
	public class TextMeshProUGUI : MonoBehaviour
	{
		public string text = "";
		public float fontSize = 36;
		public Color color = Color.white;
	}
}
