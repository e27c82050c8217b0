// Stands in for DOTween's DOTween class: creates tweens, advances them each frame (unscaled
// time for SetUpdate(true) tweens) and evaluates the eases.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static float timeScale = 1f;
		static readonly List<Tween> tweens = new List<Tween>();

		public static TweenerCore To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add(new TweenerCore(getter, setter, endValue, duration));
		}
		public static TweenerCore To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return To(() => startValue, setter, endValue, duration);
		}
		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}
		static T Add<T>(T t) where T : Tween
		{
			tweens.Add(t);
			return t;
		}

		/// <summary>
		/// Advances every playing top-level tween and kills the completed ones. As in safe mode, an
		/// exception inside a tween is logged and kills only that tween.
		/// </summary>
		public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.active || !t.playing || t.parent != null) continue;
				try
				{
					t.Goto(t.elapsed + (t.unscaled ? unscaledDeltaTime : deltaTime) * timeScale * t.timeScale);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.Log("DOTween: tween " + t.id + " killed after an error: " + e);
					t.DoKill();
				}
				if (t.complete) t.DoKill();
			}
			tweens.RemoveAll(t => !t.active || t.parent != null);
		}

		/// <summary>Forgets every tween.</summary>
		public static void Clear()
		{
			foreach (Tween t in tweens) t.active = false;
			tweens.Clear();
			timeScale = 1f;
		}

		public static void Kill(object targetOrId, bool complete = false)
		{
			foreach (Tween t in tweens.ToArray())
				if (t.parent == null && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))) t.Kill(complete);
		}

		/// <summary>Eased fraction at `time` seconds of `duration`; elastic eases use the
		/// amplitude and the period (in seconds, 0.3 of the duration when 0).</summary>
		internal static float Evaluate(Ease ease, float time, float duration, float amplitude, float period)
		{
			float t = duration > 0 ? time / duration : 1;
			switch (ease)
			{
				case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
				case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
				case Ease.InOutSine: return (1 - MathF.Cos(t * MathF.PI)) / 2;
				case Ease.InElastic:
				case Ease.OutElastic:
					if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
					float p = period == 0 ? duration * 0.3f : period, a = amplitude, s;
					if (a < 1) { a = 1; s = p / 4; } else s = p / (2 * MathF.PI) * MathF.Asin(1 / a);
					if (ease == Ease.OutElastic) return a * MathF.Pow(2, -10 * t) * MathF.Sin((t * duration - s) * 2 * MathF.PI / p) + 1;
					t -= 1;
					return -(a * MathF.Pow(2, 10 * t) * MathF.Sin((t * duration - s) * 2 * MathF.PI / p));
				default: return t;
			}
		}
	}
}
