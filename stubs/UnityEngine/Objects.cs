// Stand-in for the Unity engine: objects, game objects, components and behaviours, with only the
// members the game's scripts and the host call. Not Unity's code; written from those calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		static int lastId;
		internal int id = ++lastId;
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal virtual bool Dead { get { return destroyed; } }

		//Destroyed objects equal null, as in Unity
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.Dead, bNull = b is null || b.Dead;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object o) { return o is Object other ? this == other : o == null && Dead; }

		public override int GetHashCode() { return id; }

		public override string ToString() { return name; }

		//A shallow copy with an identity of its own
		internal Object Copy() {
			Object copy = (Object)MemberwiseClone();
			copy.id = ++lastId;
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object {
			return Engine.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return Engine.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj, float t = 0.0f) { Engine.Destroy(obj, t); }

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object obj) {
			Transform root = (obj is Component c ? c.gameObject : (GameObject)obj).transform;
			while (root.parent != null) root = root.parent;
			root.gameObject.kept = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.objects) {
				if (go.Dead || !go.activeInHierarchy) continue;
				if (go is T g) found.Add(g);
				foreach (Component c in go.components) {
					if (c is T t) found.Add(t);
				}
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool kept, isPrefab, registered, receivesTriggers;
		bool active = true;
		string objectTag = "Untagged";

		public GameObject(string name = "New Game Object") {
			this.name = name;
			AddComponent<Transform>();
			Engine.Created(this);
		}

		public Transform transform { get; internal set; }
		public int layer { get; set; }

		public string tag {
			get { return objectTag; }
			set {
				if (value == objectTag) return;
				Engine.Untag(this);
				// Any string is accepted here. Unity throws for a tag that is not defined.
				objectTag = value;
				Engine.Tag(this);
			}
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// This only sets the flag. Unlike Unity, it never calls OnEnable or OnDisable on the
		/// components.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public bool CompareTag(string t) { return objectTag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is Transform t) transform = t;
			if (registered) Engine.Register(c, true);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T t) return t;
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			return components.Find(type.IsInstanceOfType);
		}

		public T GetComponentInChildren<T>() {
			if (!activeInHierarchy) return default(T);
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in transform.children) {
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		//Calls the named method on every behaviour of this object that has it
		public void SendMessage(string methodName, object value = null) {
			bool received = false;
			foreach (Component c in components.ToArray()) {
				if (!(c is MonoBehaviour)) continue;
				MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null) continue;
				ParameterInfo[] p = m.GetParameters();
				object[] args = p.Length == 0 ? null : new object[] { Convert.ChangeType(value, p[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
				received = true;
				Engine.Call(() => m.Invoke(c, args));
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.objects) {
				// A name that contains '/' is compared whole here. Unity reads it as a hierarchy
				// path.
				if (!go.Dead && go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject go in Engine.Tagged(tag)) {
				if (go.activeInHierarchy) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.Tagged(tag)) {
				if (go.activeInHierarchy) found.Add(go);
			}
			return found.ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		internal override bool Dead { get { return destroyed || gameObject.Dead; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public bool CompareTag(string t) { return gameObject.CompareTag(t); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

		internal virtual Component CopyComponent() { return (Component)Copy(); }
	}

	public class Behaviour : Component {
		/// <summary>
		/// Changing this calls neither OnEnable nor OnDisable, unlike Unity.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		internal Action update, onGUI;
		internal Action<Collider2D> onTrigger;
		internal bool startPending;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName) {
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, null));
			c.methodName = methodName;
			return c;
		}

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => c.routine == routine); }

		//Stops what StartCoroutine(methodName) started on this behaviour
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName); }
	}

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	//A running coroutine: what it waits for, and whether it has ended
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object waitFor;
		internal int readyFrame;
		internal double resumeAt;
		internal bool done;
	}
}
