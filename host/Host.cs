using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Big2Host {
	/// <summary>
	/// Plays Unity's part: registers the scenes of the build, runs the frame loop in real time and carries out the
	/// player's commands (tap, drag, type, wait, show). Used by the console program and by the tests.
	/// </summary>
	public class Host {
		public const float FrameTime = 1f / 30;
		public readonly TextWriter Out;
		readonly Stopwatch clock = Stopwatch.StartNew();
		double frameDue;

		/// <summary>Builds the boot scene, then the named scene (or, by the boot's own LoadMenuScene, the menu).</summary>
		public Host(TextWriter output, string scene = null, int? seed = null, bool log = false, string prefs = "playerprefs.txt", string server = "localhost") {
			Engine.Reset();
			Out = output;
			UnityEngine.Debug.Out = output;
			UnityEngine.Debug.ShowLogs = log;
			PlayerPrefs.FilePath = prefs;
			if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
			GameServer.Start(server);
			Scenes.Register(server, scene == null);
			Engine.LoadNow(0);
			Frame();
			if (scene == null) return;
			Engine.LoadNow(scene);
			Frame();
		}

		/// <summary>Runs one frame, keeping game time in step with real time.</summary>
		public void Frame() {
			double wait = frameDue - clock.Elapsed.TotalSeconds;
			if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
			frameDue = Math.Max(frameDue, clock.Elapsed.TotalSeconds - FrameTime) + FrameTime;
			Engine.Frame(FrameTime);
		}

		public void Wait(float seconds) {
			for (float t = 0; t < seconds; t += FrameTime) Frame();
		}

		/// <summary>Runs frames until the condition holds or the time is up; says whether it held.</summary>
		public bool WaitUntil(Func<bool> condition, float seconds = 30) {
			for (float t = 0; t < seconds; t += FrameTime) {
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		/// <summary>Carries out one command line; false for quit.</summary>
		public bool Command(string line) {
			string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return true;
			string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "";
			switch (w[0]) {
			case "tap": Tap(rest); break;
			case "drag":
				if (w.Length < 4) { Out.WriteLine("usage: drag NAME DX DY"); break; }
				Drag(string.Join(" ", w.Skip(1).Take(w.Length - 3)), Num(w[w.Length - 2]), Num(w[w.Length - 1]));
				break;
			case "type":
				if (w.Length < 2) { Out.WriteLine("usage: type CONTROL TEXT"); break; }
				GUI.Type(w[1], w.Length > 2 ? rest.Substring(w[1].Length).Trim() : "");
				Frame();
				break;
			case "wait": Wait(w.Length > 1 ? Num(w[1]) : 1); break;
			case "show": Show(rest); break;
			case "quit": PlayerPrefs.Save(); return false;
			default: Out.WriteLine("unknown command: " + w[0] + " (tap, drag, type, wait, show, quit)"); break;
			}
			return true;
		}

		static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static void Send(GameObject go, string message) {
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) Engine.Call(mb, message);
		}

		static Vector3 ScreenPoint(GameObject go) {
			Camera cam = Camera.main;
			return cam == null ? Vector3.zero : cam.WorldToScreenPoint(go.transform.position);
		}

		/// <summary>Presses and releases an active object; a name that is no object presses the IMGUI button of that label.</summary>
		public void Tap(string name) {
			GameObject go = GameObject.Find(name);
			if (go == null) {
				GUI.Press(name);
				Frame();
				if (!GUI.Drawn(name)) Out.WriteLine("no active object " + name);
				return;
			}
			Input.mousePosition = ScreenPoint(go);
			Send(go, "OnMouseDown");
			Frame();
			if (go) {
				Send(go, "OnMouseUp");
				Send(go, "OnMouseUpAsButton");
			}
			Frame();
		}

		public void Drag(string name, float dx, float dy) {
			GameObject go = GameObject.Find(name);
			if (go == null) { Out.WriteLine("no active object " + name); return; }
			Camera cam = Camera.main;
			Vector3 start = go.transform.position;
			Input.mousePosition = ScreenPoint(go);
			Send(go, "OnMouseDown");
			Frame();
			for (int i = 1; i <= 10; i++) {
				Vector3 p = start + new Vector3(dx, dy, 0) * (i / 10f);
				if (cam != null) Input.mousePosition = cam.WorldToScreenPoint(p);
				Send(go, "OnMouseDrag");
				Frame();
			}
			Send(go, "OnMouseUp");
			if (go && Over(go)) Send(go, "OnMouseUpAsButton");
			Frame();
		}

		/// <summary>Whether the pointer is over the object's box collider, as it must be on release for a press to count as a tap.</summary>
		static bool Over(GameObject go) {
			BoxCollider2D box = go.GetComponent<BoxCollider2D>();
			Camera cam = Camera.main;
			if (box == null || cam == null) return false;
			Vector3 d = cam.ScreenToWorldPoint(Input.mousePosition) - go.transform.position, s = go.transform.lossyScale;
			return Math.Abs(d.x - box.offset.x * s.x) <= box.size.x * s.x / 2 && Math.Abs(d.y - box.offset.y * s.y) <= box.size.y * s.y / 2;
		}

		/// <summary>Prints the active objects (under name), children left to right, each with its texts (and their colour unless white), sprite names and sound.</summary>
		public void Show(string name) {
			IEnumerable<GameObject> roots;
			if (name == "") {
				Out.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex + " " + SceneManager.GetActiveScene().name);
				roots = Engine.Objects.Where(o => o.transform.parent == null && o.activeInHierarchy);
			} else {
				GameObject go = GameObject.Find(name);
				if (go == null) { Out.WriteLine("no active object " + name); return; }
				roots = new[] { go };
			}
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in roots) Print(go, 0, sb);
			Out.Write(sb.ToString());
		}

		static void Print(GameObject go, int depth, StringBuilder sb) {
			if (!go.activeInHierarchy) return;
			sb.Append(' ', depth * 2).Append(go.name);
			TextMesh text = go.GetComponent<TextMesh>();
			if (text != null && !string.IsNullOrEmpty(text.text)) {
				sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
				if (text.color.r + text.color.g + text.color.b < 3) sb.Append(string.Format(CultureInfo.InvariantCulture, " <{0:0.00} {1:0.00} {2:0.00}>", text.color.r, text.color.g, text.color.b));
			}
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			if (sr != null && sr.sprite != null) sb.Append(" [").Append(sr.sprite.name).Append(']');
			Renderer r = go.GetComponent<Renderer>();
			if (r != null) foreach (KeyValuePair<string, float> f in r.material.Floats) sb.Append(" {").Append(f.Key).Append(' ').Append(f.Value.ToString("0.00", CultureInfo.InvariantCulture)).Append('}');
			AudioSource audio = go.GetComponent<AudioSource>();
			if (audio != null && audio.clip != null) sb.Append(" (").Append(audio.clip.name).Append(audio.isPlaying ? " playing" : "").Append(" vol ").Append(audio.volume.ToString("0.00", CultureInfo.InvariantCulture)).Append(')');
			sb.Append('\n');
			foreach (Transform t in go.transform.Cast<Transform>().OrderBy(t => t.localPosition.x)) Print(t.gameObject, depth + 1, sb);
		}
	}
}
