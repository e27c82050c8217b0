/*
 * Extensions that set or read a node's local rotation as Euler angles. Each write rebuilds the
 * whole angle vector.
 */
using UnityEngine;

namespace QuaroRio
{
	/// <summary>
	/// Local Euler angles in degrees; a single angle turns about z.
	/// </summary>
	public static class Node_Rotation
	{
		public static void SetRotation(this Node node, double z)
		{
			// The engine hands angles back normalised, so x and y may come back in 0..360 even if
			// they were set negative.
			Vector3 rotation = node.transform.localEulerAngles;
			SetRotation(node, rotation.x, rotation.y, z);
		}
		public static void SetRotation(this Node node, double x, double y, double z)
		{
			node.transform.localEulerAngles = new Vector3((float)x, (float)y, (float)z);
		}
		public static void SetRotation(this Node node, Vector3 rotation)
		{
			node.transform.localEulerAngles = rotation;
		}
		public static void SetRotationY(this Node node, double y)
		{
			Vector3 rotation = node.transform.localEulerAngles;
			SetRotation(node, rotation.x, y, rotation.z);
		}
		public static Vector3 GetRotation(this Node node)
		{
			return node.transform.localEulerAngles;
		}
	}
}
