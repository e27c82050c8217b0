// Stands in for the device's vibration plug-in (the Java class the framework reaches through
// AndroidJavaObject): the stand-in phone has a vibrator; AndroidJavaObject prints each vibration.
namespace com.quarorio.vibration
{
	public static class Vibration
	{
		public static void Vibrate(int style) { }
		public static bool Support() { return true; }
	}
}
