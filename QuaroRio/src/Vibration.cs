namespace QuaroRio
{
	/// <summary>
	/// Haptic feedback through the device plug-in (QuaroRio.Platform.Vibration), only while state is
	/// ON. The state is saved as its int value under "states.vibration", so a new device starts ON.
	/// </summary>
	public static class Vibration
	{
		public enum State
		{
			ON,
			OFF
		}

		/// <summary>
		/// The pulse kinds; the plug-in receives the int value.
		/// </summary>
		public enum Style
		{
			LIGHT,
			HEAVY,
			Peek,
			Pop,
			Nope
		}

		public static State state = (State) Storage.GetInt("states.vibration");

		public static void ChangeState()
		{
			state = state == State.ON ? State.OFF : State.ON;

			Storage.SetInt("states.vibration", (int) state);
			Storage.Save();
		}

		public static void Vibrate(Style style)
		{
			if (state == State.ON) Platform.Vibration.Vibrate(style);
		}

		public static bool Support()
		{
			return Platform.Vibration.Support();
		}
	}
}
