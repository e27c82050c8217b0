// Stands in for the Unity engine's UnityEngine.UI (only RawImage: the game's bare Button and Text are
// its own types), UnityEngine.Analytics and UnityEngine.SceneManagement.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
	/// <summary>Shows a texture; nothing is drawn.</summary>
	public class RawImage : MonoBehaviour
	{
		public Texture texture;
		public Color color = Color.white;
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>Prints the event: [analytics] unity name {key=value,...}.</summary>
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			System.Console.WriteLine("[analytics] unity " + customEventName + " {" + string.Join(",", (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)) + "}");
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The game is one scene and loads no other (the namespace is only imported).</summary>
	public static class SceneManager { }
}
