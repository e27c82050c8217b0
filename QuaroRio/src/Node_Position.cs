/*
 * Extensions that set or read a node's position relative to its parent. Each setter writes the
 * whole localPosition vector at once.
 */
using UnityEngine;

namespace QuaroRio
{
	/// <summary>
	/// Local position; a coordinate not given keeps its value.
	/// </summary>
	public static class Node_Position
	{
		public static void SetPosition(this Node node, double x, double y)
		{
			// z is read back, so a two-value position keeps the node's depth.
			SetPosition(node, x, y, node.transform.localPosition.z);
		}
		public static void SetPosition(this Node node, double x, double y, double z)
		{
			node.transform.localPosition = new Vector3((float)x, (float)y, (float)z);
		}
		public static void SetPosition(this Node node, Vector3 position)
		{
			node.transform.localPosition = position;
		}
		public static void SetPositionX(this Node node, double x)
		{
			// Read whole and written back whole, because localPosition returns a copy: changing
			// only its x would not move the node.
			Vector3 position = node.transform.localPosition;
			SetPosition(node, x, position.y, position.z);
		}
		public static void SetPositionY(this Node node, double y)
		{
			Vector3 position = node.transform.localPosition;
			SetPosition(node, position.x, y, position.z);
		}
		public static float GetPositionY(this Node node)
		{
			return node.transform.localPosition.y;
		}
	}
}
