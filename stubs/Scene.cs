// Stand-in for the Unity engine: scenes, Resources, PlayerPrefs, input, logging, screen and the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string active = "";
		public static void RegisterScene(string name, Action build) => builders[name] = build;
		public static Scene GetActiveScene() => new Scene { name = active };
		/// <summary>
		/// The scene is built synchronously from a registered builder action, unlike Unity, which
		/// loads a built scene and finishes loading in the next frame.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			if (!builders.TryGetValue(sceneName, out var build)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no builder registered."); return; }
			foreach (var g in Engine.objects.ToArray())
				if (g.transform.parent == null && !g.keep && !g.isPrefab) Engine.Kill(g);
			active = sceneName;
			Engine.loadList.Clear();
			Engine.loading = true;
			try { build(); } finally { Engine.loading = false; }
			var created = Engine.loadList.ToArray();
			Engine.loadList.Clear();
			foreach (var c in created) if (c is MonoBehaviour b) Engine.Activate(b);
		}
	}
}

namespace UnityEngine
{
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			// Prefabs are read from text files beside the program, building a new GameObject tree
			// on each call, rather than from Unity's built assets.
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!File.Exists(file)) return null;
			GameObject root = null;
			var stack = new List<GameObject>();
			var links = new List<(Component, string, string)>();
			foreach (var raw in File.ReadAllLines(file))
			{
				var line = raw.TrimEnd();
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				int depth = (line.Length - line.TrimStart().Length) / 2;
				var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (parts[0] == "GameObject")
				{
					var name = line.Trim().Substring(10).Trim();
					var g = root == null ? root = GameObject.CreatePrefab(name) : new GameObject(name);
					if (depth > 0) g.transform.SetParent(stack[depth - 1].transform, false);
					stack.RemoveRange(depth, stack.Count - depth);
					stack.Add(g);
					continue;
				}
				var c = stack[depth - 1].AddComponent(TypeByName(parts[0]));
				foreach (var p in parts.Skip(1)) { var kv = p.Split('='); links.Add((c, kv[0], kv[1])); }
			}
			foreach (var (c, field, type) in links)
			{
				var f = Serial.Fields(c.GetType()).First(x => x.Name == field);
				f.SetValue(c, c.GetComponent(TypeByName(type)));
			}
			if (root == null) return null;
			return typeof(T) == typeof(GameObject) ? (T)(Object)root : root.GetComponent<T>();
		}

		static Type TypeByName(string name) => AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
			.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t)) ?? throw new InvalidOperationException("Resources: unknown component type " + name);
	}

	public static class PlayerPrefs
	{
		static string loadedFrom;
		static Dictionary<string, string> data = new Dictionary<string, string>();
		static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string s && s.Length > 0 ? s : Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
		static Dictionary<string, string> Data
		{
			get
			{
				var p = FilePath;
				if (p == loadedFrom) return data;
				loadedFrom = p;
				data = new Dictionary<string, string>();
				if (File.Exists(p))
					foreach (var l in File.ReadAllLines(p))
					{
						int i = l.IndexOf('\t');
						if (i > 0) data[Unescape(l.Substring(0, i))] = Unescape(l.Substring(i + 1));
					}
				return data;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
				if (s[i] == '\\' && i + 1 < s.Length) { i++; b.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
				else b.Append(s[i]);
			return b.ToString();
		}
		/// <summary>
		/// Each set writes the whole file at once, whereas Unity keeps changes in memory until Save
		/// is called or the application quits.
		/// </summary>
		static void Set(string key, string value) { Data[key] = value; Save(); }
		public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetString(string key, string value) => Set(key, value);
		public static void DeleteAll() { Data.Clear(); Save(); }
		public static void Save() => File.WriteAllLines(FilePath, Data.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, LeftArrow = 276, RightArrow = 275, UpArrow = 273, DownArrow = 274 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static Touch[] current = new Touch[0];
		public static void SetKeyDown(KeyCode key) => down.Add(key);
		public static void SetTouches(params Touch[] touches) => current = touches ?? new Touch[0];
		internal static void Clear() { down.Clear(); current = new Touch[0]; }
		/// <summary>
		/// A key stays down until the internal Clear is called, unlike Unity, where it counts as
		/// down only in the frame it was pressed.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static int touchCount => current.Length;
		public static Touch[] touches => (Touch[])current.Clone();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message);
		public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
	}

	public static class Application
	{
		/// <summary>
		/// Settable and true by default, unlike Unity's read-only property.
		/// </summary>
		public static bool isPlaying { get; set; } = true;
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed, unlike Unity, which reports the real window.
		/// </summary>
		public static int width => 1920;
		public static int height => 1080;
	}

	public class AndroidJavaObject
	{
		internal readonly string className;
		internal readonly object[] args;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; }
		/// <summary>
		/// Only startActivity with an intent is acted on, and only by logging it; no Java call is
		/// made.
		/// </summary>
		public void Call(string methodName, params object[] args)
		{
			if (methodName == "startActivity" && args.Length > 0 && args[0] is AndroidJavaObject intent)
				Debug.Log("Android startActivity: action=" + intent.args.ElementAtOrDefault(0) + " uri=" + (intent.args.ElementAtOrDefault(1) as AndroidJavaObject)?.args.ElementAtOrDefault(0));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public T CallStatic<T>(string methodName, params object[] args) =>
			className == "android.net.Uri" && methodName == "parse" ? (T)(object)new AndroidJavaObject("android.net.Uri", args) : default;
		public T GetStatic<T>(string fieldName) => fieldName switch
		{
			"ACTION_VIEW" => (T)(object)"android.intent.action.VIEW",
			"currentActivity" => (T)(object)new AndroidJavaObject("android.app.Activity"),
			_ => default,
		};
	}
}
