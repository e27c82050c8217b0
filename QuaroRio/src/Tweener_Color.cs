/*
 * Colour tweens for a node: each reads the node's colour or alpha when the tween starts, not when
 * it is built. It then moves the value linearly toward the target by the progress Tweener_Misc.To
 * supplies.
 */
using DG.Tweening;

namespace QuaroRio
{
	public static class Tweener_Color
	{
		/// <summary>
		/// Only alpha changes, through Node_Color.SetFade: alpha 0.2 tweened to 1 sits at 0.6 at
		/// progress 0.5.
		/// </summary>
		public static Tween Fade(this Node node, double duration, double finalFade)
		{
			float start = 0;
			return Tweener_Misc.To(node, duration, () => start = node.color.a, progress => Node_Color.SetFade(node, start + ((float)finalFade - start) * progress));
		}
		public static Tween Color(this Node node, double duration, double r, double g, double b, double a)
		{
			return Color(node, duration, new UnityEngine.Color((float)r, (float)g, (float)b, (float)a));
		}
		/// <summary>
		/// Keeps the fade.
		/// </summary>
		public static Tween Color(this Node node, double duration, double r, double g, double b)
		{
			// final is built when the tween starts, so it takes the node's alpha at that moment;
			// red, green and blue move while alpha stays put.
			UnityEngine.Color start = new UnityEngine.Color(), final = new UnityEngine.Color();
			return Tweener_Misc.To(node, duration, () => { start = node.color; final = new UnityEngine.Color((float)r, (float)g, (float)b, start.a); }, progress => node.color = start + (final - start) * progress);
		}
		public static Tween Color(this Node node, double duration, UnityEngine.Color color)
		{
			UnityEngine.Color start = new UnityEngine.Color();
			// All four channels move here, alpha included.
			return Tweener_Misc.To(node, duration, () => start = node.color, progress => node.color = start + (color - start) * progress);
		}
	}
}
