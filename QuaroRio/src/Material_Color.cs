/*
 * Extension methods that write a material's "_Color" property from separate channels or from a
 * Color.
 */
using UnityEngine;

namespace QuaroRio
{
	public static class Material_Color
	{
		#region RGB
		public static void		SetColor(this Material material, double r, double g, double b)
		{
			material.SetColor("_Color", new Color((float)r, (float)g, (float)b));
		}
		public static void		SetColor(this Material material, Color color)
		{
			// Alpha is dropped, and the three-argument Color uses alpha 1.
			SetColor(material, color.r, color.g, color.b);
		}
		#endregion
	}
}
