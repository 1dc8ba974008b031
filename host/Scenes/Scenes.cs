using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Big2Host {
	/// <summary>
	/// The scenes of the build, in the order of the build indices the scripts read: LoadMenuScene loads 1,
	/// ResetPanelScript takes 2 for the menu, Big2PhotonClient.IsOnlineGameplay takes 6 to 8 for online tables.
	/// Each builder creates the objects the scene held, with the names the scripts look up, their components,
	/// their public fields, blank named sprites and the clip events of their animators.
	/// </summary>
	public static partial class Scenes {
		static string serverHost;

		public static void Register(string server, bool bootToMenu) {
			serverHost = server;
			Add("00Boot", () => Boot(bootToMenu));
			Add("01Title", () => SceneManager.LoadScene("02Menu2_02"));
			Add("02Menu2_02", Menu);
			Add("03OnlineLobby", Lobby);
			Add("04HostMultiGamePlay4", () => Table(false));
			Add("04JoinMultiGamePlay4", () => Table(true));
			Add("05OnlineGamePlay3", OnlineTable);
			Add("06LookAtTable", Empty);
			Add("08WaitingRoom", Empty);
			Add("07HowToPlay1", HowToPlay);
			Add("09PractiseMode", Practice);
		}

		static void Add(string name, Action build) { Engine.Scenes.Add(new System.Collections.Generic.KeyValuePair<string, Action>(name, build)); }

		static void Empty() { MainCamera(); }

		// ---- building blocks ----
		static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true) {
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = new Vector3(x, y, 0);
			go.SetActive(active);
			return go;
		}

		static T Add<T>(GameObject go, Action<T> init = null) where T : Component {
			T c = go.AddComponent<T>();
			if (init != null) init(c);
			return c;
		}

		static T Obj<T>(string name, GameObject parent = null, Action<T> init = null, float x = 0, float y = 0, bool active = true) where T : Component {
			return Add(Obj(name, parent, x, y, active), init);
		}

		static TextMesh Text(string name, GameObject parent, string text = "", float x = 0, float y = 0) {
			GameObject go = Obj(name, parent, x, y);
			go.AddComponent<MeshRenderer>();
			TextMesh t = go.AddComponent<TextMesh>();
			t.text = text;
			return t;
		}

		static SpriteRenderer Sprite(string name, GameObject parent, string sprite = null, float x = 0, float y = 0, bool active = true) {
			SpriteRenderer r = Obj<SpriteRenderer>(name, parent, null, x, y, active);
			if (sprite != null) r.sprite = new Sprite(sprite);
			return r;
		}

		static Sprite[] Sprites(params string[] names) { return Array.ConvertAll(names, n => new Sprite(n)); }

		/// <summary>A button as a scene wires it: a tap calls the listener.</summary>
		static GameObject Button(string name, GameObject parent, Action onClick, float x = 0, float y = 0, bool active = true) {
			GameObject go = Obj(name, parent, x, y, active);
			Add<ButtonListener>(go, b => b.onClick = onClick);
			return go;
		}

		static Camera MainCamera() {
			Camera cam = Obj<Camera>("Main Camera", null, c => c.orthographicSize = 5);
			cam.tag = "MainCamera";
			return cam;
		}
	}

	/// <summary>The host's stand-in for a UI button: its listener runs when the object is tapped.</summary>
	public class ButtonListener : MonoBehaviour {
		public Action onClick;
		void OnMouseUpAsButton() { onClick(); }
	}
}
