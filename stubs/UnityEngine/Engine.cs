// Stand-in for the Unity engine's player loop: object lifecycle, the frame (Start, Update, coroutines, Invoke,
// OnGUI, deferred Destroy, scene loads), Time, coroutines, scenes and Instantiate. A host program drives it
// with Engine.Frame and builds each scene through the builders it registers in Engine.Scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> loaded = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Timer> timers = new List<Timer>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool loading;
		internal static Scene active;
		static object pendingScene;

		/// <summary>The scenes of the build, in build-index order: a name and the builder that creates its objects.</summary>
		public static List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();

		internal class Timer { public float at, repeat; public Action act; public MonoBehaviour owner; public string method; }

		/// <summary>Every live object of the world, in creation order.</summary>
		public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.isAsset && !o.destroyed); } }

		/// <summary>Marks an object as an asset (a prefab): outside the scene, never started, kept across loads.</summary>
		public static GameObject Prefab(GameObject go) {
			Walk(go, o => { o.isAsset = true; objects.Remove(o); loaded.Remove(o); });
			return go;
		}

		internal static void Walk(GameObject go, Action<GameObject> act) {
			act(go);
			foreach (Transform t in go.transform.children.ToArray()) Walk(t.gameObject, act);
		}

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static MethodInfo Find(Type type, string name) {
			string key = type.FullName + "." + name;
			MethodInfo m;
			lock (methods) {
				if (methods.TryGetValue(key, out m)) return m;
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
				methods[key] = m;
			}
			return m;
		}

		/// <summary>Calls a message on the most-derived type that declares it; an exception is logged and the frame goes on.</summary>
		public static object Call(MonoBehaviour mb, string name) {
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return null;
			try {
				object r = m.Invoke(mb, null);
				if (r is IEnumerator && (name == "Start" || name == "OnMouseDown" || name == "OnMouseUpAsButton" || name == "OnMouseUp")) mb.StartCoroutine((IEnumerator)r);
				return r;
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void Wake(Component c) {
			if (c is Animator && c.go.activeInHierarchy) ((Animator)c).Set(null, null);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed || !mb.go.activeInHierarchy) return;
			if (!mb.awake) { mb.awake = true; Call(mb, "Awake"); }
			if (mb.enabled && mb.go.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static void ActivationChanged(GameObject root, bool nowActive) {
			List<GameObject> all = new List<GameObject>();
			Walk(root, all.Add);
			foreach (GameObject go in all) {
				bool chain = true;
				for (GameObject g = go; g != root; g = g.transform.parent.gameObject) chain &= g.active;
				if (!chain) continue;
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (nowActive) Wake(c);
					else if (mb != null && !mb.destroyed && mb.awake && mb.enabled) { StopCoroutines(mb, x => true); Call(mb, "OnDisable"); }
				}
			}
		}

		internal static void DestroyNow(Object o) {
			if (!o) return;
			GameObject go = o as GameObject;
			if (go == null) {
				Component c = o as Component;
				if (c == null) { o.destroyed = true; return; } // an asset, such as a texture
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awake) {
					if (mb.enabled && mb.go.activeInHierarchy) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.go.components.Remove(c);
				return;
			}
			bool wasActive = go.activeInHierarchy;
			foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) {
				if (!mb.awake) continue;
				if (wasActive && mb.enabled) Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
			}
			foreach (Component c in go.components) c.destroyed = true;
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			go.destroyed = true;
			objects.Remove(go);
			coroutines.RemoveAll(c => c.owner.go == go);
			timers.RemoveAll(t => !ReferenceEquals(t.owner, null) && t.owner.go == go);
		}

		// ---- time, timers, coroutines ----
		internal static void After(float delay, Action act, MonoBehaviour owner = null, string method = null) {
			timers.Add(new Timer { at = Time.time + delay, act = act, owner = owner, method = method });
		}
		internal static void Repeat(MonoBehaviour mb, string method, float delay, float rate) {
			timers.Add(new Timer { at = Time.time + delay, repeat = rate, act = () => Call(mb, method), owner = mb, method = method });
		}
		internal static void CancelTimers(MonoBehaviour mb, string method) {
			timers.RemoveAll(t => t.owner == mb && (method == null || t.method == method));
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method = null) {
			if (routine == null) return null;
			if (!mb.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, method = method };
			c.stack.Push(routine);
			c.Step();
			if (!c.done) coroutines.Add(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which) {
			foreach (Coroutine c in coroutines.Where(c => c.owner == mb && which(c))) c.done = true;
		}

		// ---- the frame ----
		/// <summary>Runs one frame of dt seconds: Start, Update, timers, coroutines, OnGUI, then deferred destroys and a scene load.</summary>
		public static void Frame(float dt) {
			// Only Start, Update, timers, coroutines and OnGUI run in this loop; Unity also calls
			// FixedUpdate and LateUpdate every frame, which never happens here.
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour mb in live)
				if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
			foreach (MonoBehaviour mb in live)
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "Update");
			foreach (Timer t in timers.Where(t => t.at <= Time.time).ToArray()) {
				if (t.repeat > 0) t.at += t.repeat; else timers.Remove(t);
				if (ReferenceEquals(t.owner, null) || t.owner) t.act();
			}
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.owner) c.Step();
			coroutines.RemoveAll(c => c.done || !c.owner);
			GUI.Frame(Behaviours().Where(mb => mb.isActiveAndEnabled));
			EndOfFrame();
		}

		static List<MonoBehaviour> Behaviours() {
			return objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		static void EndOfFrame() {
			while (destroyQueue.Count > 0) {
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			if (pendingScene != null) {
				object s = pendingScene;
				pendingScene = null;
				LoadNow(s);
			}
		}

		internal static void RequestLoad(object scene) { pendingScene = scene; }

		/// <summary>Host side: an empty world at time zero, with no scenes, for a new run in the same process.</summary>
		public static void Reset() {
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
			objects.Clear(); loaded.Clear(); destroyQueue.Clear(); timers.Clear(); coroutines.Clear(); Scenes.Clear();
			pendingScene = null;
			Time.time = 0;
			Time.frameCount = 0;
		}

		/// <summary>Loads a scene at once: every object not kept by DontDestroyOnLoad goes, then the scene's builder runs and its objects wake.</summary>
		public static void LoadNow(object scene) {
			int index = scene is int ? (int)scene : Scenes.FindIndex(s => s.Key == (string)scene);
			if (index < 0 || index >= Scenes.Count) { Debug.LogError("Scene '" + scene + "' couldn't be loaded: it is not in the build"); return; }
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep).ToArray()) DestroyNow(go);
			active = new Scene { name = Scenes[index].Key, buildIndex = index };
			loading = true;
			loaded.Clear();
			try { Scenes[index].Value(); } finally { loading = false; }
			foreach (GameObject go in loaded.ToArray())
				if (!go.destroyed && go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Wake(c);
			loaded.Clear();
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Transform parent) {
			GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			loading = true;
			GameObject copy;
			int before = loaded.Count;
			try { copy = CloneTree(src, map); } finally { loading = wasLoading; }
			if (!wasLoading) loaded.RemoveRange(before, loaded.Count - before);
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map.ToArray()) if (p.Value is Component && !(p.Value is Transform)) CopyFields((Component)p.Key, (Component)p.Value, map);
			if (!loading && copy.activeInHierarchy) ActivationChanged(copy, true);
			return original is Component ? map[original] : copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name) { active = src.active, tag = src.tag, layer = src.layer };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.localEulerAngles = src.transform.localEulerAngles;
			foreach (Component c in src.components.Skip(1)) {
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = go;
				if (c is Behaviour) ((Behaviour)n)._enabled = ((Behaviour)c)._enabled;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform t in src.transform.children) {
				GameObject child = CloneTree(t.gameObject, map);
				child.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool engine = t.Namespace == "UnityEngine";
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map) {
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			if (v is Array) {
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType) {
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) l.Add(CopyValue(e, map));
				return l;
			}
			if (v is Material) return new Material((Material)v);
			if (v is ICloneable && !(v is string)) return ((ICloneable)v).Clone();
			return v;
		}
	}

	/// <summary>
	/// Plain fields here, written by Engine.Frame and Engine.Reset, and no timeScale scales them;
	/// in Unity these are read-only properties.
	/// </summary>
	public static class Time {
		public static float deltaTime, time;
		public static int frameCount;
		public static float realtimeSinceStartup { get { return (float)(DateTime.Now - start).TotalSeconds; } }
		static readonly DateTime start = DateTime.Now;
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal string method;
		internal bool done;
		object wait;
		float until;
		int frame;

		internal bool Runs(IEnumerator e) { return stack.Contains(e); }

		internal void Step() {
			while (!done) {
				if (wait is WaitForSeconds && Time.time < until) return;
				if (wait is WWW && !((WWW)wait).isDone) return;
				if (wait is Coroutine && !((Coroutine)wait).done) return;
				if (wait == null && frame == Time.frameCount && frame != 0) return;
				wait = null;
				frame = 0;
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (!more) { stack.Pop(); if (stack.Count == 0) done = true; continue; }
				object y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				wait = y is WaitForSeconds || y is WWW || y is Coroutine ? y : null;
				if (y is WaitForSeconds) until = Time.time + ((WaitForSeconds)y).seconds;
				if (wait == null) { frame = Time.frameCount; return; }
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	/// <summary>
	/// Holds only a name and build index here; Unity's Scene also has a path, a loaded flag and
	/// access to its root objects.
	/// </summary>
	public struct Scene {
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager {
		/// <summary>
		/// A name not in the build is only reported when the load runs at the end of the frame;
		/// Unity logs that error when LoadScene is called.
		/// </summary>
		public static void LoadScene(string name) { Engine.RequestLoad(name); }
		public static void LoadScene(int buildIndex) { Engine.RequestLoad(buildIndex); }
		/// <summary>
		/// Before the first LoadNow this gives a default Scene with a null name; in a running Unity
		/// game there is always an active scene.
		/// </summary>
		public static Scene GetActiveScene() { return Engine.active; }
	}
}
