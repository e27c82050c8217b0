// Stands in for DOTween's DOTweenAnimation component: a tween of its own transform set up in
// the scene (type, end value, duration, ease, loops), played and paused by code.
using UnityEngine;

namespace DG.Tweening
{
	public class DOTweenAnimation : MonoBehaviour
	{
		public enum AnimationType { LocalMove, LocalRotate, Scale }
		public AnimationType animationType;
		public Vector3 endValue;
		public float duration = 1f;
		public Ease easeType;
		public int loops = 1;
		public LoopType loopType;
		public bool isRelative;
		Tween tween;

		/// <summary>Starts the tween the first time (from the current values), then resumes it.</summary>
		public void DOPlay()
		{
			if (tween != null && tween.IsActive()) { tween.Play(); return; }
			Vector3 a = Vector3.zero, b = Vector3.zero;
			tween = DOTween.To(() => { a = Get(); b = isRelative ? a + endValue : endValue; return 0f; }, p => Set(a + (b - a) * p), 1f, duration)
				.SetEase(easeType).SetLoops(loops, loopType).SetTarget(this);
		}
		public void DOPause()
		{
			if (tween != null) tween.Pause();
		}

		Vector3 Get()
		{
			switch (animationType)
			{
				case AnimationType.LocalMove: return transform.localPosition;
				case AnimationType.LocalRotate: return transform.localEulerAngles;
				default: return transform.localScale;
			}
		}
		void Set(Vector3 value)
		{
			switch (animationType)
			{
				case AnimationType.LocalMove: transform.localPosition = value; break;
				case AnimationType.LocalRotate: transform.localEulerAngles = value; break;
				default: transform.localScale = value; break;
			}
		}
	}
}
