using DG.Tweening;

namespace QuaroRio
{
	public static class Tweener_Delay
	{
		public static Tween Delay(this Node node, double duration)
		{
			return DOTween.Sequence().AppendInterval((float)duration).SetTarget(node);
		}
		/// <summary>
		/// Waits a random time between min and max.
		/// </summary>
		public static Tween Delay(this Node node, double min, double max)
		{
			return Delay(node, UnityEngine.Random.Range((float)min, (float)max));
		}
	}
}
