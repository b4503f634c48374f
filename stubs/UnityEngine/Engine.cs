// Stand-in for the Unity player loop, host side (not Unity API): it runs the scripts' messages,
// coroutines and invokes frame by frame, builds registered scenes and prefabs, and takes the
// host's input, clicks and typing. No renderer, sound device or physics engine stands behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public string name;
			public bool invoke, endOfFrame;
			public float until;
			public int frame;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Routine> routines = new List<Routine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static List<string> scenes = new List<string>();
		static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static List<GameObject> held;
		static List<(Object target, float time)> doomed = new List<(Object, float)>();
		internal static string pendingLevel;
		internal static Vector2? click;
		internal static (Vector2 point, string text)? typed;

		/// <summary>Exceptions that scripts threw; Unity logs them and goes on, and so does this loop.</summary>
		public static List<Exception> errors = new List<Exception>();
		/// <summary>What OnGUI drew in the last frame.</summary>
		internal static List<(Rect rect, string text)> screen = new List<(Rect, string)>();
		/// <summary>What the Gizmos calls drew.</summary>
		public static List<(string shape, Vector3 center, Vector3 size, Color color)> gizmos = new List<(string, Vector3, Vector3, Color)>();
		public static List<Touch> touches = new List<Touch>();

		public static string ScreenText { get { return string.Join("\n", screen.Select(s => s.text)); } }

		#region Host side
		/// <summary>Puts statics back to their start values in the given assemblies and in the stand-ins, as a fresh start of the player would.</summary>
		public static void Reset(params Assembly[] game)
		{
			foreach (Type t in game.Append(typeof(Engine).Assembly).SelectMany(a => a.GetTypes()))
			{
				if (t.ContainsGenericParameters || t.Name.StartsWith("<")) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (t.TypeInitializer == null) continue;
				// Reflection runs a type initializer once only; a call from emitted code runs it again.
				DynamicMethod again = new DynamicMethod("Reset", null, System.Type.EmptyTypes, t.Module, true);
				ILGenerator il = again.GetILGenerator();
				il.Emit(OpCodes.Call, t.TypeInitializer);
				il.Emit(OpCodes.Ret);
				again.Invoke(null, null);
			}
		}

		public static void Prefab(string path, Func<GameObject> builder) { prefabs[path] = builder; }

		public static void Scene(string name, Action builder)
		{
			scenes.Add(name);
			sceneBuilders[name] = builder;
		}

		public static void Run(float seconds)
		{
			for (float end = Time.time + seconds - Time.deltaTime / 2; Time.time < end;) Frame();
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.time += Time.deltaTime;
			// Start comes before a behaviour's first Update, also for one that another's Start made.
			for (MonoBehaviour[] fresh; (fresh = Live().Where(m => m.live && !m.started).ToArray()).Length > 0;)
				foreach (MonoBehaviour m in fresh)
				{
					m.started = true;
					Send(m, "Start");
				}
			Broadcast("Update", true);
			Routines(false);
			Broadcast("LateUpdate", true);
			foreach (Camera c in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Camera>()).Where(c => c.enabled).ToArray())
			{
				Camera.current = c;
				Broadcast("OnWillRenderObject", true);
			}
			Camera.current = null;
			PhotonNetwork.Serialize();
			screen.Clear();
			Broadcast("OnGUI", true);
			click = null;
			typed = null;
			Routines(true);
			if (pendingLevel != null) LoadLevel();
			foreach (var d in doomed.Where(d => d.time <= Time.time).ToArray())
			{
				doomed.Remove(d);
				DestroyNow(d.target);
			}
			Input.down.Clear();
			Input.up.Clear();
		}

		public static void Press(KeyCode key) { if (Input.held.Add(key)) Input.down.Add(key); }
		public static void Release(KeyCode key) { if (Input.held.Remove(key)) Input.up.Add(key); }
		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }

		/// <summary>A click at a GUI point (origin top left): the Button there answers true in the next OnGUI.</summary>
		public static void Click(float x, float y) { click = new Vector2(x, y); }

		/// <summary>Text typed into the TextField at a GUI point, in the next OnGUI.</summary>
		public static void Type(float x, float y, string text) { typed = (new Vector2(x, y), text); }
		#endregion

		#region Objects and messages
		static IEnumerable<MonoBehaviour> Live()
		{
			return objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());
		}

		internal static void Broadcast(string method, bool enabledOnly, params object[] args)
		{
			foreach (MonoBehaviour m in Live())
				if (!m.destroyed && m.gameObject.activeInHierarchy && (m.live && m.started || !enabledOnly)) Send(m, method, args);
		}

		internal static MethodInfo Find(Type type, string method)
		{
			if (!methods.TryGetValue((type, method), out MethodInfo found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == method);
				methods[(type, method)] = found;
			}
			return found;
		}

		/// <summary>Calls a message method of any access; false when the behaviour has none.</summary>
		internal static bool Send(MonoBehaviour m, string method, params object[] args)
		{
			MethodInfo f = Find(m.GetType(), method);
			if (f == null) return false;
			Call(() => f.Invoke(m, f.GetParameters().Length == 0 ? null : args));
			return true;
		}

		internal static void Call(Action call)
		{
			try { call(); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (Exception e) { Report(e); }
		}

		static void Report(Exception e)
		{
			errors.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}

		internal static void Created(GameObject g)
		{
			if (held != null) held.Add(g);
			else objects.Add(g);
		}

		/// <summary>Sends Awake, OnEnable and OnDisable as the object's state asks, to it and its children.</summary>
		internal static void Refresh(GameObject g)
		{
			if (g.asset || !objects.Contains(g)) return;
			foreach (GameObject o in g.Tree())
				foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToArray())
				{
					if (m.destroyed) continue;
					if (!o.activeInHierarchy)
					{
						routines.RemoveAll(r => r.owner == m);
						if (m.live) Switch(m, false);
						continue;
					}
					if (!m.awoken)
					{
						m.awoken = true;
						Send(m, "Awake");
					}
					if (m.live != (m.enabled && o.activeInHierarchy)) Switch(m, !m.live);
				}
		}

		static void Switch(MonoBehaviour m, bool on)
		{
			m.live = on;
			Send(m, on ? "OnEnable" : "OnDisable");
		}

		/// <summary>Runs a builder with messages held; the objects it makes are returned for the caller to place.</summary>
		static List<GameObject> Build(Action builder)
		{
			List<GameObject> outer = held, made = held = new List<GameObject>();
			try { builder(); }
			finally { held = outer; }
			return made;
		}

		static void Enter(List<GameObject> made)
		{
			objects.AddRange(made);
			foreach (GameObject g in made) Refresh(g);
		}

		internal static Object Asset(string path)
		{
			if (!assets.TryGetValue(path, out Object asset) && prefabs.TryGetValue(path, out Func<GameObject> builder))
			{
				GameObject root = null;
				foreach (GameObject g in Build(() => root = builder())) g.asset = true;
				root.builder = builder;
				assets[path] = asset = root;
			}
			return asset;
		}

		/// <summary>Instantiate of a prefab: its builder runs again, then the new objects enter the scene.</summary>
		internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Action<GameObject> beforeAwake)
		{
			if (original.builder == null) throw new NotSupportedException(original.name + " is not a registered prefab");
			GameObject root = null;
			List<GameObject> made = Build(() => root = original.builder());
			root.builder = original.builder;
			root.name = original.name + "(Clone)";
			root.transform.position = position;
			root.transform.rotation = rotation;
			beforeAwake?.Invoke(root);
			Enter(made);
			return root;
		}

		internal static void Destroy(Object o, float delay)
		{
			doomed.Add((o, Time.time + delay));
		}

		static void DestroyNow(Object o)
		{
			if (o is GameObject g)
			{
				foreach (GameObject x in g.Tree().ToArray())
				{
					x.SetActive(false);
					x.destroyed = true;
					x.components.ForEach(c => c.destroyed = true);
					objects.Remove(x);
				}
				g.transform.parent?.children.Remove(g.transform);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour m && m.live) Switch(m, false);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else if (o != null) o.destroyed = true;
		}

		static void LoadLevel()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject g in objects.Where(g => g.transform.parent is null && !g.kept).ToArray()) DestroyNow(g);
			List<GameObject> made = Build(sceneBuilders[name]);
			Application.loadedLevelName = name;
			Enter(made);
			Broadcast("OnLevelWasLoaded", false, scenes.IndexOf(name));
		}
		#endregion

		#region Coroutines and invokes
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator steps, string name, bool invoke)
		{
			Routine r = new Routine { owner = owner, steps = steps, name = name, invoke = invoke };
			routines.Add(r);
			Step(r);
			return new Coroutine();
		}

		static void Step(Routine r)
		{
			r.frame = Time.frameCount;
			bool more = false;
			Call(() => more = r.steps.MoveNext());
			if (!more)
			{
				routines.Remove(r);
				return;
			}
			r.endOfFrame = r.steps.Current is WaitForEndOfFrame;
			r.until = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
		}

		static void Routines(bool endOfFrame)
		{
			foreach (Routine r in routines.ToArray())
			{
				if (!routines.Contains(r)) continue;
				if (r.owner.destroyed) routines.Remove(r);
				else if (r.endOfFrame == endOfFrame && (endOfFrame || (r.frame < Time.frameCount && Time.time >= r.until))) Step(r);
			}
		}
		#endregion
	}
}
