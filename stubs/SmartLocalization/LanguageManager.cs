// Stands in for the localisation library's LanguageManager: the game's texts, one table a language, read from
// Resources/Languages/<code>.txt (one key=value a line, "\n" for a line break).
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization {
	public delegate void ChangeLanguageEventHandler(LanguageManager languageManager);

	public class LanguageManager : MonoBehaviour {
		public const string DefaultLanguage = "en";
		static LanguageManager _instance;
		Dictionary<string, string> _texts;

		/// <summary>
		/// Raised after ChangeLanguage has loaded the new texts.
		/// </summary>
		public event ChangeLanguageEventHandler OnChangeLanguage;

		public static bool HasInstance { get { return _instance != null; } }

		/// <summary>
		/// The one manager; made on a new GameObject kept across scenes when there is none.
		/// </summary>
		public static LanguageManager Instance {
			get {
				if (_instance == null) {
					GameObject go = new GameObject("LanguageManager");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<LanguageManager>();
				}
				return _instance;
			}
		}

		void Awake() {
			if (_instance == null) _instance = this;
		}

		void OnDestroy() {
			if (_instance == this) _instance = null;
		}

		/// <summary>
		/// The text for key in the current language, or null when it has none.
		/// </summary>
		public string GetTextValue(string key) {
			if (_texts == null && !Load(DefaultLanguage)) _texts = new Dictionary<string, string>();
			string text;
			return key != null && _texts.TryGetValue(key, out text) ? text : null;
		}

		/// <summary>
		/// Switches to the language with that code and tells the listeners; an unknown code keeps the current texts.
		/// </summary>
		public void ChangeLanguage(string languageCode) {
			if (!Load(languageCode)) {
				Debug.LogError("LanguageManager: no texts for language " + languageCode);
				return;
			}
			if (OnChangeLanguage != null) OnChangeLanguage(this);
		}

		bool Load(string languageCode) {
			TextAsset asset = Resources.Load<TextAsset>("Languages/" + languageCode);
			if (asset == null) return false;
			Dictionary<string, string> texts = new Dictionary<string, string>();
			foreach (string line in asset.text.TrimStart('\uFEFF').Split('\n')) {
				int eq = line.IndexOf('=');
				if (eq > 0) texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
			_texts = texts;
			return true;
		}
	}
}
