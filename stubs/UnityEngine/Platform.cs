// Stand-in for the Unity engine's platform services: Debug (thread-safe; errors and warnings always shown, plain
// logs only when the host asks), PlayerPrefs (kept in a file the host names, so settings last between runs),
// Input, Application, SystemInfo, Handheld, and IMGUI (GUI, GUILayout, Event) whose text fields return what the
// host typed for the control named by GUI.SetNextControlName, and whose buttons report the host's presses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug {
		/// <summary>Where messages go, and whether plain logs are shown.</summary>
		public static TextWriter Out = Console.Out;
		public static bool ShowLogs;
		/// <summary>Host side: every message, with its type, as it is logged (from any thread).</summary>
		public static event Action<LogType, string> Logged;
		static readonly object gate = new object();

		static void Write(LogType type, object message) {
			string text = message == null ? "Null" : message.ToString();
			lock (gate) {
				if (Logged != null) Logged(type, text);
				if (type == LogType.Log && !ShowLogs) return;
				Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
				Out.Flush();
			}
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e); }
	}

	public static class PlayerPrefs {
		static string path = "playerprefs.txt";
		static Dictionary<string, string> values;

		/// <summary>Host side: the file that holds the preferences; read again at once.</summary>
		public static string FilePath {
			get { return path; }
			set { path = value; values = null; }
		}
		static Dictionary<string, string> All {
			get {
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path)) {
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

		static string Get(string key) { lock (All) { string v; return All.TryGetValue(key, out v) ? v : null; } }
		static void Set(string key, string v) { lock (All) All[key] = v; }
		public static bool HasKey(string key) { return Get(key) != null; }
		public static void DeleteKey(string key) { lock (All) All.Remove(key); }
		public static void DeleteAll() { lock (All) All.Clear(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return int.TryParse(Get(key), out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) {
			float v;
			return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		/// <summary>
		/// The file is written only here and by Application.Quit, so values set without either are
		/// lost when the process ends. Unity also writes them as the player shuts down.
		/// </summary>
		public static void Save() {
			lock (All) File.WriteAllLines(path, All.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}
	}

	public static class Input {
		/// <summary>
		/// A plain field that the host sets; no pointer device updates it, unlike Unity's read-only
		/// property.
		/// </summary>
		public static Vector3 mousePosition;
	}

	public enum SystemLanguage { ChineseSimplified, ChineseTraditional, Chinese, English, Unknown }
	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application {
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		/// <summary>
		/// Always LinuxPlayer, and isEditor is always false, whatever machine runs the host.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static void Quit() { PlayerPrefs.Save(); }
		/// <summary>
		/// Only logs the address, where Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }
	}

	public static class SystemInfo {
		/// <summary>One device a preferences file: two hosts with their own files are two devices.</summary>
		public static string deviceUniqueIdentifier {
			get {
				byte[] h = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Path.GetFullPath(PlayerPrefs.FilePath)));
				return Convert.ToHexString(h).ToLowerInvariant();
			}
		}
	}

	/// <summary>A device: vibration does nothing here.</summary>
	public static class Handheld {
		public static void Vibrate() { }
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, repaint = 7, layout = 8 }

	public class Event {
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public class GUIStyle {
		public int fontSize;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; }
	}

	public class GUISettings { public Color cursorColor = Color.black; }
	public class GUISkin : Object {
		public GUISettings settings = new GUISettings();
		public GUIStyle textField = new GUIStyle(), button = new GUIStyle(), label = new GUIStyle();
	}

	public static class GUI {
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white;
		static string nextName = "", focused = "";
		static Dictionary<string, string> typed = new Dictionary<string, string>();
		static List<string> pressed = new List<string>(), drawn = new List<string>();

		/// <summary>Host side: the field named control gets text at the next OnGUI, and takes the focus.</summary>
		public static void Type(string control, string text) { typed[control] = text; focused = control; }
		/// <summary>Host side: the IMGUI button with this label reports a press at the next OnGUI.</summary>
		public static void Press(string label) { pressed.Add(label); }

		/// <summary>Host side: whether a button with this label was drawn in the last frame.</summary>
		public static bool Drawn(string label) { return drawn.Contains(label); }

		internal static void Frame(IEnumerable<MonoBehaviour> behaviours) {
			drawn.Clear();
			foreach (EventType t in new[] { EventType.Layout, EventType.Repaint }) {
				Event.current.type = t;
				foreach (MonoBehaviour mb in behaviours) if (mb.isActiveAndEnabled) Engine.Call(mb, "OnGUI");
			}
			pressed.Clear();
		}

		public static void SetNextControlName(string name) { nextName = name; }
		public static string GetNameOfFocusedControl() { return focused; }
		public static void FocusControl(string name) { focused = name; }

		internal static string Field(string value, int maxLength) {
			string name = nextName, text;
			nextName = "";
			if (!typed.TryGetValue(name, out text)) return value;
			typed.Remove(name);
			return maxLength > 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
		}
		internal static bool Pressed(string label) {
			drawn.Add(label);
			// A press is reported only during the Repaint pass. Unity's buttons return true while
			// handling the mouse-up input event, and Frame never sends that event.
			return Event.current.type == EventType.Repaint && pressed.Contains(label);
		}

		public static string TextField(Rect position, string text) { return Field(text, 0); }
		public static string TextField(Rect position, string text, int maxLength) { return Field(text, maxLength); }
		public static string TextField(Rect position, string text, GUIStyle style) { return Field(text, 0); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return Field(text, maxLength); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) { return Field(password, maxLength); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return Field(password, maxLength); }
		public static bool Button(Rect position, string text) { return Pressed(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(text); }
		/// <summary>
		/// Labels draw nothing and are not recorded, so Drawn finds only button labels.
		/// </summary>
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public class GUILayoutOption { }

	public static class GUILayout {
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text, 0); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Field(text, maxLength); }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}
}
