using System;
using System.Globalization;
using System.IO;

namespace QuaroRio.Player
{
	/// <summary>
	/// Starts the game and reads commands from standard input, one per line:
	/// wait S, tap PATH, down, up, screen, quit. Options: --data DIR, the saved-data folder
	/// (default: quarorio-player in the system's temp folder, kept between runs); --offline, the
	/// device has no internet connection.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = Path.Combine(Path.GetTempPath(), "quarorio-player");
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
				else if (args[i] == "--offline") UnityEngine.Application.internetReachability = UnityEngine.NetworkReachability.NotReachable;
				else
				{
					Console.Error.WriteLine("usage: player [--data DIR] [--offline]");
					return 2;
				}
			}

			Session session = new Session(data);
			bool echo = Console.IsInputRedirected;
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] words = line.Trim().Split((char[]) null, 2, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#")) continue;
				if (echo) Console.WriteLine("> " + line.Trim());
				string argument = words.Length > 1 ? words[1].Trim() : null;
				switch (words[0])
				{
					case "wait" when double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds) && seconds >= 0:
						session.Wait(seconds);
						break;
					case "tap" when argument != null:
						string refused = session.Tap(argument);
						if (refused != null) Console.WriteLine("[player] " + refused);
						break;
					case "down" when argument == null:
						session.Down();
						break;
					case "up" when argument == null:
						session.Up();
						break;
					case "screen" when argument == null:
						Console.WriteLine(session.Screen());
						break;
					case "quit" when argument == null:
						return 0;
					default:
						Console.WriteLine("[player] malformed command: " + line.Trim() + " (commands: wait S, tap PATH, down, up, screen, quit)");
						break;
				}
			}
			return 0;
		}
	}
}
