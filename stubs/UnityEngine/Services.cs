// Stands in for the Unity engine's services: Time, Input, Screen, Application, Debug, PlayerPrefs,
// Resources, TextAsset, JsonUtility, Physics and AndroidJavaObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>Frame time advanced by Engine.Step; deltaTime and time follow timeScale.</summary>
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; private set; }
		/// <summary>The player's clock: frames are simulated, so it is the unscaled time.</summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }

		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			frameCount++;
		}
		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
			timeScale = 1;
			frameCount = 0;
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }

	/// <summary>A key pressed by the host with PressKey is down until the end of the next frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static void PressKey(KeyCode key) { down.Add(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		internal static void EndFrame() { down.Clear(); }
		internal static void Reset() { down.Clear(); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>The folder for saved data; the host sets it.</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The stand-in browser prints the address.</summary>
		public static void OpenURL(string url) { Console.WriteLine("[browser] " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("[log] " + (message ?? "Null")); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); }
		public static void LogException(Exception exception)
		{
			Engine.exceptions.Add(exception);
			Log(exception);
		}
	}

	/// <summary>Saved values, kept in PlayerPrefs.json under Application.persistentDataPath; Save writes the file.</summary>
	public static class PlayerPrefs
	{
		class Data
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		static Data data;
		static string folder;

		static Data Values
		{
			get
			{
				if (folder != Application.persistentDataPath)
				{
					folder = Application.persistentDataPath;
					data = File.Exists(FilePath()) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath()), options) : new Data();
				}
				return data;
			}
		}
		static string FilePath() { return Path.Combine(folder, "PlayerPrefs.json"); }

		public static int GetInt(string key, int defaultValue = 0) { return Values.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return Values.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { DeleteKey(key); data.ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); data.floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); data.strings[key] = value; }
		public static bool HasKey(string key) { return Values.ints.ContainsKey(key) || data.floats.ContainsKey(key) || data.strings.ContainsKey(key); }
		public static void DeleteKey(string key)
		{
			Values.ints.Remove(key);
			data.floats.Remove(key);
			data.strings.Remove(key);
		}
		public static void DeleteAll()
		{
			Values.ints.Clear();
			data.floats.Clear();
			data.strings.Clear();
		}
		public static void Save()
		{
			Data values = Values;
			Directory.CreateDirectory(folder);
			File.WriteAllText(FilePath(), JsonSerializer.Serialize(values, options));
		}
	}

	/// <summary>
	/// Assets by path: a TextAsset reads Resources/&lt;path&gt; (any extension) beside the program;
	/// other asset types are blank placeholders named after the path. Loaded assets are kept.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (loaded.TryGetValue((path, type), out Object asset)) return asset;
			string file = Find(path);
			if (file != null && type.IsAssignableFrom(typeof(TextAsset))) asset = new TextAsset(File.ReadAllBytes(file));
			else if (type == typeof(Texture)) asset = new Texture2D(0, 0);
			else if (!type.IsAbstract && type != typeof(Object) && type != typeof(TextAsset) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
				asset = (Object)Activator.CreateInstance(type, true);
			if (asset != null) asset.name = path;
			return loaded[(path, type)] = asset;
		}
		/// <summary>Every live object and loaded asset of the type, in an array of that type.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			Object[] found = Engine.all.Concat(loaded.Values).Where(o => type.IsInstanceOfType(o) && !o.m_Destroyed).Distinct().ToArray();
			Object[] result = (Object[])Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return result;
		}

		static string Find(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string folder = Path.GetDirectoryName(full);
			if (File.Exists(full)) return full;
			if (!Directory.Exists(folder)) return null;
			return Directory.GetFiles(folder, Path.GetFileName(full) + ".*").OrderBy(f => f.Length).FirstOrDefault();
		}
		internal static void Clear() { loaded.Clear(); }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8).ReadToEnd(); } }
	}

	/// <summary>JSON of public fields (and properties), through System.Text.Json.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, AllowTrailingCommas = true };
		static readonly JsonSerializerOptions pretty = new JsonSerializerOptions(options) { WriteIndented = true };

		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
		public static object FromJson(string json, Type type) { return JsonSerializer.Deserialize(json, type, options); }
		public static string ToJson(object obj, bool prettyPrint = false) { return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : options); }
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
	}

	/// <summary>A Java class on the device: the stand-in prints each call.</summary>
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void CallStatic(string methodName, params object[] args) { CallStatic<object>(methodName, args); }
		/// <summary>
		/// A Java class that a stand-in in this assembly carries under the same full name answers
		/// through that stand-in's static method; any other call only prints and returns default.
		/// </summary>
		public T CallStatic<T>(string methodName, params object[] args)
		{
			Print(methodName, args);
			System.Reflection.MethodInfo method = typeof(AndroidJavaObject).Assembly.GetType(className)?.GetMethod(methodName);
			return method == null ? default(T) : (T) method.Invoke(null, args);
		}
		public void Dispose() { }
		void Print(string methodName, object[] args) { Console.WriteLine("[device] " + className + "." + methodName + "(" + string.Join(", ", args) + ")"); }
	}
}
