using System;
using System.Collections.Generic;
using System.IO;
using Firebase.RemoteConfig;
using QuaroRio.Application;
using QuaroRio.Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuaroRio.Tests
{
	/// <summary>
	/// Each test runs on a new device: a fresh data folder (deleted after), the player's session
	/// over it, random numbers from a fixed seed and the console captured. Saved values given to
	/// Boot are what the device holds before the game starts; by default the day's reward was
	/// already taken, so the game opens on the menu.
	/// </summary>
	public abstract class Device : IDisposable
	{
		protected readonly string data = Path.Combine(Path.GetTempPath(), "quarorio-tests", Guid.NewGuid().ToString("N"));
		protected Session session;
		readonly TextWriter console = Console.Out;
		readonly StringWriter output = new StringWriter();
		readonly List<string> remote = new List<string>();

		protected Device()
		{
			Console.SetOut(output);
		}

		protected Controller C => session.Controller;
		protected Counter.Values Values => C.counter.values;
		/// <summary>What the game printed so far (stand-in browser, ads, share, analytics).</summary>
		protected string Out => output.ToString();

		protected void Boot(bool promotion = false, params (string key, int value)[] saved)
		{
			UnityEngine.Application.persistentDataPath = data;
			if (!promotion) PlayerPrefs.SetInt("promotion.time", Times.Now());
			foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
			UnityEngine.Random.InitState(7);
			Restart();
		}

		protected void Boot(params (string key, int value)[] saved)
		{
			Boot(false, saved);
		}

		/// <summary>The app started again on the same device.</summary>
		protected void Restart()
		{
			session = new Session(data);
			Wait(1);
		}

		/// <summary>A value of the remote config, for this test only.</summary>
		protected void Remote(string key, string value)
		{
			remote.Add(key);
			FirebaseRemoteConfig.SetValueForTest(key, value);
		}

		protected void Wait(double seconds) => session.Wait(seconds);

		protected void Tap(string path) => Assert.Null(session.Tap(path));

		/// <summary>Presses the play area for the given seconds.</summary>
		protected void Hold(double seconds)
		{
			session.Down();
			Wait(seconds);
			session.Up();
		}

		/// <summary>
		/// Runs frames until done holds, for at most the given seconds of game time; tells whether
		/// it holds. Each tenth of a second also lets two milliseconds of real time pass, for reads
		/// that the engine runs in the background.
		/// </summary>
		protected bool Until(Func<bool> done, double seconds)
		{
			for (double t = 0; t < seconds && !done(); t += 0.1)
			{
				Wait(0.1);
				System.Threading.Thread.Sleep(2);
			}
			return done();
		}

		protected string Screen => session.Screen();

		protected void Shows(string text, bool shown = true)
		{
			string screen = Screen;
			Assert.True(screen.Contains(text) == shown, (shown ? "not shown: " : "shown: ") + text + "\n" + screen);
		}

		protected void Hides(string text) => Shows(text, false);

		protected static int Saved(string key) => PlayerPrefs.GetInt(key);

		/// <summary>
		/// No script may have thrown. The game's own statics that outlive a session go back to
		/// a new device's values.
		/// </summary>
		public void Dispose()
		{
			List<Exception> thrown = new List<Exception>(Engine.exceptions);
			Engine.Clear();
			Console.SetOut(console);
			foreach (string key in remote) FirebaseRemoteConfig.SetValueForTest(key, null);
			UnityEngine.Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Billing.Store.SetPaidForTest(false);
			QuaroRio.Platform.Ad.state = QuaroRio.Platform.Ad.State.ENABLE;
			QuaroRio.Platform.Ad.actions = default;
			QuaroRio.Platform.Ad.proccess = default;
			QuaroRio.Audio.Sound.state = QuaroRio.Audio.Sound.State.ON;
			QuaroRio.Audio.Music.state = QuaroRio.Audio.Music.State.ON;
			Vibration.state = Vibration.State.ON;
			if (Directory.Exists(data)) Directory.Delete(data, true);
			Assert.Empty(thrown);
		}
	}
}
