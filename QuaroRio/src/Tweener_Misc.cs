using UnityEngine;
using DG.Tweening;

namespace QuaroRio
{
	public static class Tweener_Misc
	{
		/// <summary>
		/// Tweens a progress from 0 to 1 for the node: start takes the start values when the tween
		/// starts, apply gets the eased progress (past 1 on incremental loops).
		/// </summary>
		internal static TweenerCore To(Node node, double duration, System.Action start, DOSetter<float> apply)
		{
			return DOTween.To(() => { start(); return 0f; }, apply, 1f, (float)duration).SetTarget(node);
		}

		public static Tween Finish(this Node node, System.Action ended)
		{
			return DOTween.Sequence().AppendCallback(() => ended()).SetTarget(node);
		}
		/// <summary>
		/// Marker: names the sequence it is passed to, for GetTween and StopTween.
		/// </summary>
		public static Tween Name(this Node node, string name)
		{
			return Entities.Tweener.Marker(sequence => sequence.SetId(name));
		}
		/// <summary>
		/// Marker: loops the sequence it is passed to; -1 loops forever.
		/// </summary>
		public static Tween Loops(this Node node, int loops = -1, LoopType loop = LoopType.Restart)
		{
			return Entities.Tweener.Marker(sequence => sequence.SetLoops(loops, loop));
		}
		public static Tween Loops(this Node node, LoopType loop)
		{
			return Loops(node, -1, loop);
		}
		/// <summary>
		/// Shakes the position in random directions about vibrato times a second, up to strength
		/// away; randomness is the spread of the direction change in degrees. Ends where it began.
		/// </summary>
		public static Tween Shake(this Node node, double duration, double strength, int vibrato, float randomness, bool fadeOut)
		{
			Vector3 start = Vector3.zero, offset = Vector3.zero;
			float angle = UnityEngine.Random.Range(0f, 360f);
			int step = -1;
			return To(node, duration, () => start = node.transform.localPosition, progress =>
			{
				int current = (int)(progress * duration * vibrato);
				if (current != step)
				{
					step = current;
					angle += 180 + UnityEngine.Random.Range(-randomness, randomness);
					offset = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0) * (float)strength;
				}
				node.transform.localPosition = progress >= 1 ? start : start + offset * (fadeOut ? 1 - progress : 1);
			});
		}
	}
}
