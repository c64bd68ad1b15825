// Stand-in for Unity's engine: Time, Input, PlayerPrefs, Application, Screen, Debug, Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		const float step = 1f / 60f;
		public static float time { get; private set; }
		/// <summary>
		/// Inside FixedUpdate this still gives the frame step, whereas Unity returns fixedDeltaTime
		/// there.
		/// </summary>
		public static float deltaTime { get; private set; }
		/// <summary>
		/// This equals deltaTime with no smoothing, unlike Unity.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
		public static float timeSinceLevelLoad => time;
		public static float fixedDeltaTime { get; set; } = step;
		public static float timeScale { get; set; } = 1;
		internal static void Advance()
		{
			// Each frame advances a fixed 1/60 second times timeScale, not the measured real time
			// that Unity uses.
			deltaTime = step * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = 0; timeScale = 1; fixedDeltaTime = step; }
	}

	public enum KeyCode { None = 0, A = 97, D = 100, Q = 113, W = 119 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static readonly bool[] mouseDown = new bool[3];
		static Touch[] current = new Touch[0];
		public static bool GetKey(KeyCode k) => held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static bool anyKeyDown => down.Count > 0 || mouseDown.Any(b => b);
		public static bool GetMouseButtonDown(int button) => mouseDown[button];
		public static int touchCount => current.Length;
		public static Touch GetTouch(int i) => current[i];
		public static Touch[] touches => (Touch[])current.Clone();

		public static void SetKey(KeyCode k, bool pressed)
		{
			if (pressed && held.Add(k)) down.Add(k);
			if (!pressed) held.Remove(k);
		}
		public static void SetTouches(params Touch[] touches) => current = touches ?? new Touch[0];
		public static void SetMouseButtonDown(int button, bool value) => mouseDown[button] = value;
		internal static void EndFrame() { down.Clear(); Array.Clear(mouseDown, 0, 3); }
		internal static void Reset() { EndFrame(); held.Clear(); current = new Touch[0]; }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string path;
		public static string FilePath
		{
			get => path;
			set
			{
				path = value;
				prefs.Clear();
				if (path == null || !File.Exists(path)) return;
				foreach (string line in File.ReadAllLines(path))
				{
					string[] p = line.Split('\t');
					if (p.Length < 3) continue;
					string v = Unescape(p[2]);
					prefs[Unescape(p[0])] = p[1] == "int" ? int.Parse(v, CultureInfo.InvariantCulture)
						: p[1] == "float" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
				}
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s) => s.Replace("\\\\", "\0").Replace("\\t", "\t").Replace("\\n", "\n").Replace("\\r", "\r").Replace("\0", "\\");
		public static void Save()
		{
			if (path == null) return;
			File.WriteAllLines(path, prefs.Select(kv => Escape(kv.Key) + "\t" + (kv.Value is int ? "int" : kv.Value is float ? "float" : "string")
				+ "\t" + Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		/// <summary>
		/// Each set rewrites the whole file at once, while Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		static void Set(string key, object value) { prefs[key] = value; Save(); }
		static T Get<T>(string key, T def) => prefs.TryGetValue(key, out object v) && v is T t ? t : def;
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void DeleteKey(string key) { prefs.Remove(key); Save(); }
		public static void DeleteAll() { prefs.Clear(); Save(); }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isPlaying => true;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 480;
	}

	public static class Debug
	{
		static readonly bool on = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";
		/// <summary>
		/// Output appears only when UNITY_LOG is 1, and warnings and errors print the same as plain
		/// logs; Unity always logs and keeps the severity.
		/// </summary>
		public static void Log(object message) { if (on) Console.Error.WriteLine(message); }
		public static void LogWarning(object message) => Log(message);
		public static void LogError(object message) => Log(message);
	}

	public static class Resources
	{
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var all = Player.objects.Cast<Object>().Concat(Player.objects.SelectMany(g => g.components)).Where(type.IsInstanceOfType).ToArray();
			var result = (Object[])Array.CreateInstance(type, all.Length);
			all.CopyTo(result, 0);
			return result;
		}
	}
}
