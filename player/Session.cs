using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using QuaroRio.Application;
using Button = QuaroRio.Entities.Button;

namespace QuaroRio.Player
{
	/// <summary>
	/// One run of the game: the scene loaded over a data folder, driven frame by frame, with taps,
	/// presses of the play area and a text view of what is shown.
	/// </summary>
	public class Session
	{
		public const float Frame = 1f / 60f;

		public readonly Scene scene;

		public Controller Controller
		{
			get { return scene.controller; }
		}

		/// <summary>
		/// Saved data (player prefs, download cache) lives in dataDir.
		/// </summary>
		public Session(string dataDir)
		{
			Directory.CreateDirectory(dataDir);
			UnityEngine.Application.persistentDataPath = System.IO.Path.GetFullPath(dataDir);
			Engine.Clear();
			scene = new Scene();
		}

		/// <summary>
		/// Runs the given seconds of game time in frames of 1/60 s.
		/// </summary>
		public void Wait(double seconds)
		{
			for (long i = (long) System.Math.Round(seconds / Frame); i > 0; i--)
			{
				Run(() => Engine.Step(Frame));
			}
		}

		/// <summary>
		/// Taps the object whose scene path ends with path (whole names, or the last part of a
		/// "struct.field" name). Returns null when tapped, else why not.
		/// </summary>
		public string Tap(string path)
		{
			List<GameObject> found = All().Where(go => Matches(Path(go), path)).ToList();
			if (found.Count == 0) return "no object " + path;
			List<GameObject> shown = found.Where(go => go.activeInHierarchy).ToList();
			if (shown.Count == 0) return found.Count == 1 ? Path(found[0]) + " is not shown" : "nothing shown matches " + path;
			GameObject target = shown.FirstOrDefault(Taps);
			if (target == null) return Path(shown[0]) + " does not take taps";
			Run(() => ExecuteEvents.PointerClick(target));
			return null;
		}

		/// <summary>
		/// Presses the play area.
		/// </summary>
		public void Down()
		{
			Run(() => ExecuteEvents.PointerDown(Controller.control.gameObject));
		}

		/// <summary>
		/// Releases the play area.
		/// </summary>
		public void Up()
		{
			Run(() => ExecuteEvents.PointerUp(Controller.control.gameObject));
		}

		/// <summary>
		/// Every shown node of the screens, popups and counter: its path, its text and, for buttons,
		/// whether it takes taps; then the state, the counter's values and the song playing.
		/// </summary>
		public string Screen()
		{
			StringBuilder text = new StringBuilder();
			string last = null, plain = null;
			int same = 0;
			foreach (GameObject go in All().Where(go => go.activeInHierarchy && go.GetComponent<Node>() != null && Shows(go)))
			{
				string line = Path(go);
				TMPro.TextMeshProUGUI label = go.GetComponent<TMPro.TextMeshProUGUI>();
				if (label != null && !string.IsNullOrEmpty(label.text)) line += " \"" + label.text + "\"";
				if (go.GetComponent<Button>() != null) line += Taps(go) ? " [taps]" : " [no taps]";
				// Plain repeated objects (coins) are counted on one line.
				string stripped = Regex.Replace(line, "#[0-9]+$", "");
				if (stripped != line && stripped == plain)
				{
					same++;
					continue;
				}
				if (last != null) text.AppendLine(same > 1 ? plain + " x" + same : last);
				(last, plain, same) = (line, stripped != line ? stripped : null, 1);
			}
			if (last != null) text.AppendLine(same > 1 ? plain + " x" + same : last);
			var values = Controller.counter.values;
			var songs = Controller.controllers.songs;
			text.Append("state ").Append(Controller.state)
				.Append(" | score ").Append(values.score.current)
				.Append(" | best ").Append(values.score.best)
				.Append(" | currency ").Append(values.currency)
				.Append(" | level ").Append(values.level)
				.Append(" | progress ").Append(values.levelProgress.progress).Append('/').Append(values.levelProgress.max)
				.Append(" | song ").Append(songs.source.isPlaying ? songs.GetCurrentLevel().title : "off");
			return text.ToString();
		}

		/// <summary>
		/// The objects of the scene, in hierarchy order.
		/// </summary>
		IEnumerable<GameObject> All()
		{
			return scene.root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject);
		}

		/// <summary>
		/// Only the interface: objects under a screen, a popup or the counter.
		/// </summary>
		bool Shows(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (t.GetComponent<QuaroRio.Screens.Screen>() != null || t.GetComponent<QuaroRio.Popups.Popup>() != null || t.GetComponent<Counter>() != null) return true;
			}
			return false;
		}

		static bool Taps(GameObject go)
		{
			Button button = go.GetComponent<Button>();
			return button != null ? button.enabled && button.IsInteractable() : go.GetComponent<IPointerClickHandler>() != null;
		}

		/// <summary>
		/// Names from below the controller (or the scene) down to the object, joined by "/". Shown
		/// objects that share their name with shown siblings (list rows) are told apart by "#n".
		/// </summary>
		public string Path(GameObject go)
		{
			string path = null;
			for (Transform t = go.transform; t != null && t != scene.root.transform && t != Controller.transform; t = t.parent)
			{
				string name = t.name;
				if (t.parent != null && t.gameObject.activeSelf)
				{
					List<Transform> same = t.parent.Cast<Transform>().Where(s => s.name == name && s.gameObject.activeSelf).ToList();
					if (same.Count > 1) name += "#" + (same.IndexOf(t) + 1);
				}
				path = path == null ? name : name + "/" + path;
			}
			return path ?? go.name;
		}

		static bool Matches(string path, string end)
		{
			return path == end || path.EndsWith("/" + end) || path.EndsWith("." + end);
		}

		/// <summary>
		/// Runs a part of the game. The engine logs what a script throws and goes on; whatever
		/// still escapes is reported the same way instead of stopping the session.
		/// </summary>
		static void Run(System.Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
