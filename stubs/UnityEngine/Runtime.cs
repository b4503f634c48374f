// Stand-in for Unity's runtime services (Input, Screen, Application, Debug, GUI, Gizmos,
// PlayerPrefs, Resources, the inspector attributes, UnityEvent): state that the host sets and
// reads through Engine, prefs kept in a JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Input, screen, application, GUI, gizmo, prefs and resource state for the stub engine, set
	/// and read through Engine rather than by a device.
	/// </summary>
	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		/// <summary>The host may set it, in pixels from the bottom left.</summary>
		public static Vector3 mousePosition { get; set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// An axis name that was never set reads 0 here, whereas Unity throws for an axis that is
		/// not set up.
		/// </summary>
		public static float GetAxis(string axis) { return axes.TryGetValue(axis, out float v) ? v : 0f; }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static int touchCount { get { return Engine.touches.Count; } }
		public static Touch GetTouch(int index) { return Engine.touches[index]; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 96f;
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get; internal set; }
		/// <summary>The level loads at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class GUI
	{
		public static void Label(Rect rect, string text) { Engine.screen.Add((rect, text)); }

		public static bool Button(Rect rect, string text)
		{
			Engine.screen.Add((rect, "[" + text + "]"));
			if (Engine.click == null || !rect.Contains(Engine.click.Value)) return false;
			Engine.click = null;
			return true;
		}

		public static string TextField(Rect rect, string text)
		{
			if (Engine.typed != null && rect.Contains(Engine.typed.Value.point))
			{
				text = Engine.typed.Value.text;
				Engine.typed = null;
			}
			Engine.screen.Add((rect, "[" + text + "]"));
			return text;
		}
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { Engine.gizmos.Add(("Cube", center, size, color)); }
		public static void DrawWireCube(Vector3 center, Vector3 size) { Engine.gizmos.Add(("WireCube", center, size, color)); }
		public static void DrawSphere(Vector3 center, float radius) { Engine.gizmos.Add(("Sphere", center, Vector3.one * radius, color)); }
		public static void DrawWireSphere(Vector3 center, float radius) { Engine.gizmos.Add(("WireSphere", center, Vector3.one * radius, color)); }
	}

	/// <summary>Values are kept in a JSON file in the working folder; the host may name another.</summary>
	public static class PlayerPrefs
	{
		public static string path = "PlayerPrefs.json";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
				return values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			// Each change is written to the file at once; Unity writes prefs only on Save or on
			// quit.
			Save();
		}

		static string Get(string key) { return Values.TryGetValue(key, out string v) ? v : null; }

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key, int defaultValue = 0) { return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue; }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key, float defaultValue = 0f) { return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void Save() { File.WriteAllText(path, JsonSerializer.Serialize(Values)); }
	}

	public static class Resources
	{
		/// <summary>A registered prefab, else a .json or .txt (TextAsset), .png (Texture2D) or .mat (Material) file under the output's Resources folder.</summary>
		public static Object Load(string path)
		{
			Object asset = Engine.Asset(path);
			if (asset != null) return asset;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path), name = Path.GetFileName(path);
			foreach (string ext in new[] { ".json", ".txt" })
				if (File.Exists(file + ext)) return Engine.assets[path] = new TextAsset { name = name, text = File.ReadAllText(file + ext) };
			if (File.Exists(file + ".png"))
			{
				Texture2D t = new Texture2D(1, 1) { name = name };
				t.LoadImage(File.ReadAllBytes(file + ".png"));
				return Engine.assets[path] = t;
			}
			// A .mat file gives only an empty Material with the file's name; none of its contents
			// is read.
			return File.Exists(file + ".mat") ? Engine.assets[path] = new Material { name = name } : null;
		}
	}

	/// <summary>
	/// Unlike Unity's attributes, these keep none of their arguments.
	/// </summary>
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class HideInInspector : Attribute { }
	public class ContextMenu : Attribute { public ContextMenu(string item) { } }
	public class RPC : Attribute { }

	public class RequireComponent : Attribute
	{
		internal Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { listeners.ForEach(l => l()); }
	}
}
