/*
 * Extension methods that set the field of view or target render texture on the camera reached
 * through a node's components.
 */
using UnityEngine;

namespace QuaroRio
{
	public static class Node_Camera
	{
		public static void SetFieldOfView(this Node node, double value)
		{
			node.GetComponents().camera.fieldOfView = (float)value;
		}

		public static void SetRenderTexture(this Node node, RenderTexture texture)
		{
			node.GetComponents().camera.targetTexture = texture;
		}
	}
}
