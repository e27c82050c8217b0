/*
 * Each overload turns its arguments into a function of the starting Euler angles. That function is
 * read only when the tween starts, through Tweener_Misc.To. Each update sets the start plus the
 * eased fraction of the difference, with every angle interpolated on its own.
 */
using UnityEngine;
using DG.Tweening;

namespace QuaroRio
{
	/// <summary>
	/// Turns the local Euler angles, in degrees.
	/// </summary>
	public static class Tweener_Rotate
	{
		/// <summary>
		/// Turns to the Euler angles (x, y, z), each the short way round.
		/// </summary>
		public static Tween Rotate(this Node node, double duration, double x, double y, double z)
		{
			return Rotate(node, duration, start => start + new Vector3(Turn(start.x, x), Turn(start.y, y), Turn(start.z, z)));
		}
		public static Tween RotateBy(this Node node, double duration, double z)
		{
			return RotateBy(node, duration, 0, 0, z);
		}
		public static Tween RotateBy(this Node node, double duration, double x, double y, double z)
		{
			return Rotate(node, duration, start => start + new Vector3((float)x, (float)y, (float)z));
		}
		static Tween Rotate(Node node, double duration, System.Func<Vector3, Vector3> target)
		{
			Vector3 start = Vector3.zero, final = Vector3.zero;
			return Tweener_Misc.To(node, duration, () => { start = node.transform.localEulerAngles; final = target(start); }, progress => node.transform.localEulerAngles = start + (final - start) * progress);
		}
		static float Turn(float from, double to)
		{
			// This gives the signed change within -180..180. From 350 to 10, -340 % 360 is -340,
			// and adding 360 gives 20. A difference of exactly 180 or -180 is kept as it is.
			float angle = ((float)to - from) % 360;
			return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
		}
	}
}
