using UnityEngine;

namespace QuaroRio
{
	/// <summary>
	/// The colour a node keeps; its alpha is the fade.
	/// </summary>
	public static class Node_Color
	{
		public static void SetFade(this Node node, double fade)
		{
			node.color.a = (float)fade;
		}
		public static void SetColor(this Node node, double r, double g, double b, double a)
		{
			node.color = new Color((float)r, (float)g, (float)b, (float)a);
		}
		public static void SetColor(this Node node, double r, double g, double b)
		{
			SetColor(node, r, g, b, node.color.a);
		}
		public static Color GetColor(this Node node)
		{
			return node.color;
		}
	}
}
