/*
 * Uniform scale: SetScale writes one value to all three axes, so GetScale reads the x axis alone.
 */
using UnityEngine;

namespace QuaroRio
{
	public static class Node_Scale
	{
		public static void SetScale(this Node node, double scale)
		{
			node.transform.localScale = new Vector3((float)scale, (float)scale, (float)scale);
		}
		public static float GetScale(this Node node)
		{
			return node.transform.localScale.x;
		}
	}
}
