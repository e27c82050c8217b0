using System;
using UnityEngine;
using DG.Tweening;

namespace QuaroRio.Audio
{
	/// <summary>
	/// Background music. It plays only while state is ON; the state is saved as its int value under
	/// "states.music", so a new device starts with music ON.
	/// </summary>
	public static class Music
	{
		public enum State
		{
			ON,
			OFF
		}

		public static State state = (State) Storage.GetInt("states.music");

		/// <summary>
		/// The source the last Fade started; ChangeState stops and restarts it.
		/// </summary>
		private static AudioSource source;

		/// <summary>
		/// Sets the source to startVolume, plays it when music is ON, and tweens its volume to
		/// finalVolume over duration seconds. ended gets the source when the tween is over.
		/// Fade(source, 1, 0, 1, ended) fades in over one second.
		/// </summary>
		public static void Fade(AudioSource source, float finalVolume, float startVolume, float duration, Action<AudioSource> ended)
		{
			Music.source = source;
			source.volume = startVolume;

			if (state == State.ON) source.Play();

			DOTween.To(volume => source.volume = volume, startVolume, finalVolume, duration).OnComplete(() => ended(source));
		}

		public static void ChangeState()
		{
			state = state == State.ON ? State.OFF : State.ON;

			if (source != null)
			{
				if (state == State.ON) source.Play();
				else source.Stop();
			}

			Storage.SetInt("states.music", (int) state);
			Storage.Save();
		}
	}
}
