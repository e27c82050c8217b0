/*
 * Each public overload turns its arguments into a function of the start position. The private Move
 * calls that function only when the tween starts, through Tweener_Misc.To. Each update then sets
 * the start plus the eased fraction of the distance to the target.
 */
using UnityEngine;
using DG.Tweening;

namespace QuaroRio
{
	/// <summary>
	/// Moves the local position; a coordinate not given keeps its value.
	/// </summary>
	public static class Tweener_Move
	{
		public static Tween Move(this Node node, double duration, double x)
		{
			return Move(node, duration, start => new Vector3((float)x, start.y, start.z));
		}
		/// <summary>
		/// Waits delay seconds before it moves.
		/// </summary>
		public static Tween Move(this Node node, double duration, double x, double y, double delay = 0)
		{
			return Move(node, duration, start => new Vector3((float)x, (float)y, start.z)).SetDelay((float)delay);
		}
		public static Tween MoveBy(this Node node, double duration, double x, double y)
		{
			// The offset is added to the position read at start, so (1, 2, 3) moved by (2, -1)
			// ends at (3, 1, 3).
			return Move(node, duration, start => start + new Vector3((float)x, (float)y, 0));
		}
		static TweenerCore Move(Node node, double duration, System.Func<Vector3, Vector3> target)
		{
			Vector3 start = Vector3.zero, final = Vector3.zero;
			return Tweener_Misc.To(node, duration, () => { start = node.transform.localPosition; final = target(start); }, progress => node.transform.localPosition = start + (final - start) * progress);
		}
	}
}
