/*
 * Stores a width and height on the node; the transform is untouched.
 */
using UnityEngine;

namespace QuaroRio
{
	public static class Node_Size
	{
		public static void SetSize(this Node node, double width, double height)
		{
			node.size = new Vector2((float)width, (float)height);
		}
	}
}
