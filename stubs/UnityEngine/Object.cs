// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): plain C# objects that Engine runs; no native engine behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Plain C# objects that Engine creates, refreshes and destroys, with no native engine behind
	/// them; where this stub's rules differ from Unity's, the comments below say so.
	/// </summary>
	public class Object
	{
		static int lastID;
		int id = ++lastID;
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return id; }

		// A destroyed object compares equal to null and tests false, as in Unity.
		public static bool operator ==(Object a, Object b) { return Alive(a) ? (object)a == (object)b : !Alive(b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		internal static bool Alive(Object o) { return !(o is null) && !o.destroyed; }
		public override bool Equals(object o) { return o is Object u && this == u; }
		public override int GetHashCode() { return id; }

		public static Object Instantiate(Object original)
		{
			// A Mesh copy here keeps only the name and vertices, so its colors come back empty,
			// while Unity copies all mesh data. Any other object is cast to GameObject, so passing
			// a Component or Material throws InvalidCastException, where Unity clones it.
			return original is Mesh m ? new Mesh { name = m.name, vertices = (Vector3[])m.vertices.Clone() } : Engine.Instantiate((GameObject)original, Vector3.zero, Quaternion.identity, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate((GameObject)original, position, rotation, null);
		}

		public static void Destroy(Object o, float t = 0f) { Engine.Destroy(o, t); }

		public static void DontDestroyOnLoad(Object o)
		{
			((o as Component)?.gameObject ?? (GameObject)o).kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool self = true, asset, kept;
		internal Func<GameObject> builder;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.Created(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return self; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public bool activeInHierarchy { get { return self && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			self = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) is null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Refresh(this);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		internal IEnumerable<GameObject> Tree()
		{
			return new[] { this }.Concat(transform.children.ToArray().SelectMany(c => c.gameObject.Tree()));
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that was never defined gives an empty array here, whereas Unity throws.
			return Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject g = new GameObject(type.ToString());
			g.AddComponent<MeshRenderer>();
			// Every primitive other than a sphere gets a BoxCollider here, while Unity gives
			// capsules and cylinders a CapsuleCollider and planes and quads a MeshCollider.
			g.AddComponent(type == PrimitiveType.Sphere ? typeof(SphereCollider) : typeof(BoxCollider));
			return g;
		}

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
				received |= Engine.Send(m, method, value == null ? new object[0] : new[] { value });
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public void SendMessage(string method, object value, SendMessageOptions options) { gameObject.SendMessage(method, value, options); }
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled { get { return on; } set { on = value; Engine.Refresh(gameObject); } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, routine, null, false); }

		public Coroutine StartCoroutine(string method)
		{
			return Engine.Start(this, (IEnumerator)Engine.Find(GetType(), method).Invoke(this, null), method, false);
		}

		public void StopCoroutine(string method) { Engine.routines.RemoveAll(r => r.owner == this && r.name == method && !r.invoke); }

		public void Invoke(string method, float time) { InvokeRepeating(method, time, -1f); }
		public void InvokeRepeating(string method, float time, float rate) { Engine.Start(this, Repeat(method, time, rate), method, true); }
		public void CancelInvoke(string method) { Engine.routines.RemoveAll(r => r.owner == this && r.name == method && r.invoke); }

		IEnumerator Repeat(string method, float time, float rate)
		{
			yield return new WaitForSeconds(time);
			while (true)
			{
				Engine.Send(this, method);
				if (rate < 0f) yield break;
				yield return new WaitForSeconds(rate);
			}
		}
	}

	public class Coroutine { }

	public class WaitForEndOfFrame { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		Transform parentNode;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Keeps the world position and rotation, as Unity does.
		public Transform parent
		{
			get { return parentNode; }
			// Only world position and rotation are kept; Unity also adjusts localScale so that the
			// world scale stays the same.
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentNode?.children.Remove(this);
				parentNode = value;
				parentNode?.children.Add(this);
				position = p;
				rotation = r;
				Engine.Refresh(gameObject);
			}
		}

		public Vector3 position
		{
			get { return parentNode is null ? localPosition : parentNode.TransformPoint(localPosition); }
			set { localPosition = parentNode is null ? value : parentNode.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentNode is null ? localRotation : parentNode.rotation * localRotation; }
			set { localRotation = parentNode is null ? value : Quaternion.Inverse(parentNode.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		internal Vector3 lossyScale { get { return parentNode is null ? localScale : Vector3.Scale(parentNode.lossyScale, localScale); } }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentNode is null ? inParent : parentNode.TransformPoint(inParent);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(localRotation) * ((parentNode is null ? p : parentNode.InverseTransformPoint(p)) - localPosition);
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}
	}
}
