using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace QuaroRio.Entities
{
	/**
	 *  \brief Tweener: runs the sequences of a node.
	 */
	public class Tweener : MonoBehaviour
	{
		/// <summary>
		/// Sequences made by Sequence and Spawn that may still run, nested ones included.
		/// </summary>
		internal readonly List<Tween> tweens = new List<Tween>();
		/// <summary>
		/// Markers (Name, Loops) passed among the tweens of Sequence or Spawn; each sets up the
		/// sequence instead of running in it.
		/// </summary>
		static readonly Dictionary<Tween, System.Action<Tween>> markers = new Dictionary<Tween, System.Action<Tween>>();

		internal static Tween Marker(System.Action<Tween> apply)
		{
			Tween marker = DOTween.Sequence();
			markers[marker] = apply;
			return marker;
		}

		/**
		*  Run tweens one after another
		*  \fn Sequence(params Tween[] tweens)
		*  \return Tween
		*/
		public Tween Sequence(params Tween[] tweens)
		{
			return Run(tweens, false);
		}
		/**
		*  Run tweens together
		*  \fn Spawn(params Tween[] tweens)
		*  \return Tween
		*/
		public Tween Spawn(params Tween[] tweens)
		{
			return Run(tweens, true);
		}
		/// <summary>
		/// The sequence starts at once on unscaled time, so it also runs while Time.timeScale is 0.
		/// </summary>
		Tween Run(Tween[] tweens, bool together)
		{
			DG.Tweening.Sequence sequence = DOTween.Sequence().SetTarget(this).SetUpdate(true);
			List<System.Action<Tween>> applies = new List<System.Action<Tween>>();
			foreach (Tween tween in tweens)
			{
				if (markers.Remove(tween, out System.Action<Tween> apply)) applies.Add(apply);
				else if (together) sequence.Insert(0, tween);
				else sequence.Append(tween);
			}
			foreach (System.Action<Tween> apply in applies) apply(sequence);
			this.tweens.RemoveAll(tween => !tween.IsActive());
			this.tweens.Add(sequence);
			return sequence;
		}

		/**
		*  Stop the running tweens
		*  \fn StopTweens(bool complete)
		*  \return void
		*/
		public void StopTweens(bool complete = false)
		{
			foreach (Tween tween in tweens.ToArray()) tween.Kill(complete);
			tweens.Clear();
		}
		public void StopTween(string name)
		{
			foreach (Tween tween in tweens.ToArray())
			{
				if (Equals(tween.id, name)) tween.Kill();
			}
		}
		/// <summary>
		/// A running tween of this node with that name, else null.
		/// </summary>
		public Tween GetTween(string name)
		{
			return tweens.Find(tween => tween.IsActive() && !tween.IsComplete() && Equals(tween.id, name));
		}
	}
}
