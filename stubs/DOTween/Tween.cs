// Stands in for DOTween (DG.Tweening): tweens and sequences with easing, loops and time scales,
// advanced only by DOTween.ManualUpdate from the engine's frame loop.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public enum Ease { Linear, InSine, OutSine, InOutSine, InElastic, OutElastic }
	public enum LoopType { Restart, Yoyo, Incremental }
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>
	/// A tween or a sequence. Its time runs from 0 over all its loops; Goto moves it there. A tween
	/// nested in a sequence is moved only by that sequence.
	/// </summary>
	public abstract class Tween
	{
		public float timeScale = 1f;
		public object id, target;
		internal int loops = 1, loop, inc;
		internal LoopType loopType;
		internal Ease ease;
		internal float amplitude = 1.70158f, period, duration, position, elapsed, at;
		internal bool unscaled, relative, playing = true, active = true, started, complete;
		internal Sequence parent;
		internal TweenCallback onComplete;

		internal float FullDuration => loops < 0 ? (duration > 0 ? float.PositiveInfinity : 0) : duration * loops;
		float LoopStart => loop == 0 ? 0 : loop * duration;

		internal virtual void Startup() { }
		internal abstract void Render(bool jump);

		/// <summary>
		/// Forward moves pass every loop end and callback on the way; backward moves and jumps
		/// (rewinds) go straight there and fire nothing. Start values are taken on the first move.
		/// </summary>
		internal void Goto(float to, bool jump = false)
		{
			if (!started) { started = true; Startup(); }
			if (jump || to < elapsed)
			{
				complete = false;
				elapsed = Math.Min(to, FullDuration);
				loop = duration > 0 && !float.IsInfinity(duration) ? (int)Math.Min(elapsed / duration, loops < 0 ? int.MaxValue : loops - 1) : 0;
				position = elapsed - LoopStart;
				Render(true);
				return;
			}
			elapsed = to;
			while (active && !complete)
			{
				if (to < LoopStart + duration) { position = to - LoopStart; Render(false); return; }
				position = duration;
				Render(false);
				if (!active) return;
				if (duration <= 0 || loops >= 0 && loop + 1 >= loops) { complete = true; onComplete?.Invoke(); return; }
				loop++;
				position = 0;
				if (loopType != LoopType.Yoyo) Render(true);
			}
		}

		internal float Time => loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - position : position;
		internal int Increment => inc + (loopType == LoopType.Incremental ? loop : 0);

		internal virtual void DoKill() { active = false; }
	}

	/// <summary>A float tween; the getter gives the start value when the tween first starts.</summary>
	public sealed class TweenerCore : Tween
	{
		readonly DOGetter<float> getter;
		readonly DOSetter<float> setter;
		float start, end;
		internal float delay;

		internal TweenerCore(DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
		{
			this.getter = getter; this.setter = setter; this.end = end; this.duration = duration;
		}
		internal override void Startup()
		{
			start = getter();
			if (relative) end += start;
		}
		internal override void Render(bool jump)
		{
			setter(start + (end - start) * (DOTween.Evaluate(ease, Math.Max(0, Time - delay), duration - delay, amplitude, period) + Increment));
		}
	}

	/// <summary>Tweens placed on a timeline; items that share a time run side by side.</summary>
	public sealed class Sequence : Tween
	{
		internal readonly List<Tween> items = new List<Tween>();
		internal float last;
		float rendered;

		internal void Add(Tween t, float time)
		{
			t.parent = this; t.at = last = time;
			items.Add(t);
			duration = Math.Max(duration, time + t.FullDuration);
		}
		internal override void Render(bool jump)
		{
			float time = Time;
			// Going back first rewinds, latest first, the items it has gone back before.
			if (jump || time < rendered)
				for (int i = items.Count - 1; i >= 0; i--)
					if (items[i].active && items[i].started && time < items[i].at) { items[i].inc = Increment; items[i].Goto(0, true); }
			rendered = time;
			for (int i = 0; i < items.Count && active; i++)
				if (items[i].active && time >= items[i].at) { items[i].inc = Increment; items[i].Goto(time - items[i].at, jump); }
		}
		internal override void DoKill()
		{
			base.DoKill();
			foreach (Tween t in items) t.DoKill();
		}
	}

	sealed class Callback : Tween
	{
		readonly TweenCallback callback;

		internal Callback(TweenCallback callback) { this.callback = callback; }
		internal override void Render(bool jump) { if (!jump) callback(); }
	}
}
