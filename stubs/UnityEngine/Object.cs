// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and the attributes the scripts carry. Messages (Awake, OnEnable, Start, Update, …) are found by
// name on the most-derived type, as Unity finds them; the frame loop that calls them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
		public static void Destroy(Object o, float t) { if (o) Engine.After(t, () => Destroy(o)); }
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }
		/// <summary>
		/// For a child object this marks the root of its hierarchy, where Unity accepts only root
		/// objects and logs a warning for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) {
			GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}
		public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Object o = Engine.Clone(original, null);
			GameObject go = o is Component ? ((Component)o).gameObject : (GameObject)o;
			go.transform.position = position;
			go.transform.rotation = rotation;
			return o;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool active = true, keep, isAsset;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
			if (Engine.loading) Engine.loaded.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return !destroyed && !isAsset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy && !Engine.loading) Engine.ActivationChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) {
			// RequireComponent is not read here, so the components a type requires are not added
			// along with it as Unity adds them.
			Component c = (Component)Activator.CreateInstance(t);
			c.gameObject = this;
			components.Add(c);
			if (!Engine.loading && activeInHierarchy) Engine.Wake(c);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t) { return components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && InHierarchy(c.GetType(), type)); }
		static bool InHierarchy(Type t, string name) { for (; t != null; t = t.BaseType) if (t.Name == name) return true; return false; }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			Engine.Walk(this, go => found.AddRange(go.GetComponents<T>()));
			return found.ToArray();
		}

		/// <summary>Finds an active object by name, or by a path of names "a/b".</summary>
		public static GameObject Find(string name) {
			string[] path = name.Split('/');
			foreach (GameObject go in Engine.objects.ToArray()) {
				if (go.name != path[path.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = path.Length - 2;
				for (; i >= 0 && t.parent != null && t.parent.name == path[i]; i--) t = t.parent;
				if (i < 0 && (path[0] != "" || t.parent == null)) return go;
			}
			return null;
		}
		public void SendMessage(string method) { foreach (Component c in components.ToArray()) if (c is MonoBehaviour) Engine.Call((MonoBehaviour)c, method); }
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public void SendMessage(string method) { go.SendMessage(method); }
	}

	public class Behaviour : Component {
		internal bool _enabled = true;
		internal bool awake, started;
		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) return;
				_enabled = value;
				if (awake && go.activeInHierarchy && this is MonoBehaviour) Engine.Call((MonoBehaviour)this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string method) { return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, method), method); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.Runs(routine)); }
		public void StopCoroutine(string method) { Engine.StopCoroutines(this, c => c.method == method); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
		public void Invoke(string method, float time) { Engine.After(time, () => Engine.Call(this, method), this, method); }
		public void InvokeRepeating(string method, float time, float repeatRate) { Engine.Repeat(this, method, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelTimers(this, null); }
		public void CancelInvoke(string method) { Engine.CancelTimers(this, method); }
		public bool IsInvoking(string method) { return Engine.timers.Any(t => t.owner == this && t.method == method); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable {
		Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			bool was = go.activeInHierarchy;
			Vector3 world = position;
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) position = world;
			if (was != go.activeInHierarchy && !Engine.loading) Engine.ActivationChanged(go, !was);
		}
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public Transform Find(string path) {
			Transform t = this;
			foreach (string n in path.Split('/')) { t = t.children.FirstOrDefault(c => c.name == n); if (t == null) return null; }
			return t;
		}
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 position {
			// World position uses the parents' positions and scales but not their rotations, so
			// under a rotated parent it differs from Unity's. The setter inverts the same sum and
			// gives 0 on any axis whose parent scale is 0.
			get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
			set {
				if (_parent == null) { localPosition = value; return; }
				Vector3 s = _parent.lossyScale, d = value - _parent.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
		/// <summary>
		/// Euler angles are simply added to the parent's, which matches Unity's rotation
		/// composition only when the rotations share one axis.
		/// </summary>
		public Vector3 eulerAngles { get { return _parent == null ? localEulerAngles : _parent.eulerAngles + localEulerAngles; } set { localEulerAngles = _parent == null ? value : value - _parent.eulerAngles; } }
		public Quaternion localRotation { get { return Quaternion.Euler(localEulerAngles); } set { localEulerAngles = value.eulerAngles; } }
		public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }
		/// <summary>
		/// This moves in the parent's scaled, unrotated space, while Unity's Translate moves along
		/// the object's own rotated axes in world units.
		/// </summary>
		public void Translate(Vector3 v) { localPosition += v; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}
