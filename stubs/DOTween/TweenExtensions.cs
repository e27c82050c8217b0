// Stands in for DOTween's TweenSettingsExtensions and TweenExtensions: chained settings,
// sequence building and control of a tween.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			return t.SetEase(ease, 1.70158f, 0);
		}
		public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
		{
			t.ease = ease; t.amplitude = amplitude; t.period = period;
			return t;
		}
		/// <summary>-1 loops forever; 0 counts as 1.</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops; t.loopType = loopType;
			return t;
		}
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
		public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
		/// <summary>True runs the tween on unscaled time.</summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
		/// <summary>The end value is added to the start value taken when the tween starts.</summary>
		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
		/// <summary>The tween holds its start value for `delay` seconds at the start of each loop.</summary>
		public static TweenerCore SetDelay(this TweenerCore t, float delay) { t.duration += delay - t.delay; t.delay = delay; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		public static Sequence Append(this Sequence s, Tween t) { s.Add(t, s.duration); return s; }
		public static Sequence Join(this Sequence s, Tween t) { s.Add(t, s.last); return s; }
		public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(t, atPosition); return s; }
		public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(new Callback(callback), s.duration); return s; }
	}

	public static class TweenExtensions
	{
		/// <summary>With complete, a finite tween first runs to its end, firing what it passes.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (!t.active) return;
			if (complete && t.loops >= 0) t.Goto(t.FullDuration);
			t.DoKill();
		}
		public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
		public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
		public static bool IsActive(this Tween t) { return t.active; }
		public static bool IsPlaying(this Tween t) { return t.active && t.playing && !t.complete; }
		public static bool IsComplete(this Tween t) { return t.complete; }
	}
}
