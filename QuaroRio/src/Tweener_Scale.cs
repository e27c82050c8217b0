/*
 * Tweens the node's local scale linearly from its value at tween start to a target scale.
 */
using UnityEngine;
using DG.Tweening;

namespace QuaroRio
{
	public static class Tweener_Scale
	{
		public static Tween Scale(this Node node, double duration, double finalScale)
		{
			// One number scales all three axes alike.
			return Scale(node, duration, finalScale, finalScale, finalScale);
		}
		public static Tween Scale(this Node node, double duration, double x, double y, double z)
		{
			// Tweening scale 1 to 2 gives 1.25 at progress 0.25.
			Vector3 start = Vector3.zero, final = new Vector3((float)x, (float)y, (float)z);
			return Tweener_Misc.To(node, duration, () => start = node.transform.localScale, progress => node.transform.localScale = start + (final - start) * progress);
		}
	}
}
