using UnityEngine;

namespace QuaroRio.Audio
{
	/// <summary>
	/// Sound effects. They play only while state is ON. The state is saved as its int value under
	/// "states.sound", so a new device starts with sound ON.
	/// </summary>
	public static class Sound
	{
		public enum State
		{
			ON,
			OFF
		}

		public static State state = (State) Storage.GetInt("states.sound");

		/// <summary>
		/// A volume or pitch below 0 keeps the source's own setting.
		/// </summary>
		public static void Play(AudioSource source, float volume = -1.0f, float pitch = -1.0f)
		{
			if (state == State.ON)
			{
				if (volume >= 0) source.volume = volume;
				if (pitch >= 0) source.pitch = pitch;

				source.Play();
			}
		}

		public static void Stop(AudioSource source)
		{
			source.Stop();
		}

		public static void ChangeState()
		{
			state = state == State.ON ? State.OFF : State.ON;

			Storage.SetInt("states.sound", (int) state);
			Storage.Save();
		}
	}
}
