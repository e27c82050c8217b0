using UnityEngine;

namespace QuaroRio
{
	/// <summary>
	/// A colour as hue, saturation and lightness, each 0..1, plus alpha. A value copy: changing h, s
	/// or l changes nothing until ToColor makes a Color of it.
	/// </summary>
	public struct ColorHSL
	{
		public float h;
		public float s;
		public float l;
		public float a;

		public static ColorHSL FromColor(Color color)
		{
			float max = System.Math.Max(color.r, System.Math.Max(color.g, color.b));
			float min = System.Math.Min(color.r, System.Math.Min(color.g, color.b));
			float d = max - min;
			ColorHSL hsl = new ColorHSL { l = (max + min) / 2, a = color.a };

			if (d > 0)
			{
				hsl.s = hsl.l > 0.5f ? d / (2 - max - min) : d / (max + min);

				if (max == color.r) hsl.h = (color.g - color.b) / d + (color.g < color.b ? 6 : 0);
				else if (max == color.g) hsl.h = (color.b - color.r) / d + 2;
				else hsl.h = (color.r - color.g) / d + 4;

				hsl.h /= 6;
			}

			return hsl;
		}

		public static Color ToColor(ColorHSL hsl)
		{
			if (hsl.s <= 0) return new Color(hsl.l, hsl.l, hsl.l, hsl.a);

			float q = hsl.l < 0.5f ? hsl.l * (1 + hsl.s) : hsl.l + hsl.s - hsl.l * hsl.s;
			float p = 2 * hsl.l - q;

			return new Color(Channel(p, q, hsl.h + 1f / 3), Channel(p, q, hsl.h), Channel(p, q, hsl.h - 1f / 3), hsl.a);
		}

		private static float Channel(float p, float q, float t)
		{
			if (t < 0) t += 1;
			if (t > 1) t -= 1;
			if (t < 1f / 6) return p + (q - p) * 6 * t;
			if (t < 1f / 2) return q;
			if (t < 2f / 3) return p + (q - p) * (2f / 3 - t) * 6;
			return p;
		}
	}
}
