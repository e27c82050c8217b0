/*
 * Tweens node.size, width and height together, from its value at tween start to the given pair:
 * (100,50) to (200,50) gives (150,50) halfway.
 */
using UnityEngine;
using DG.Tweening;

namespace QuaroRio
{
	public static class Tweener_Size
	{
		public static Tween Size(this Node node, double duration, double width, double height)
		{
			Vector2 start = Vector2.zero, final = new Vector2((float)width, (float)height);
			return Tweener_Misc.To(node, duration, () => start = node.size, progress => node.size = start + (final - start) * progress);
		}
	}
}
