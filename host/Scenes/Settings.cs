/*
 * Builds the settings panel under the top bar and wires each control to the AllSettingsScript
 * found on that bar. Each checkbox and slider row comes from Control, which makes a localized
 * label at x -3 and a clickable sprite at x 1 with a click sound and a child named Glow. The
 * setting script is then added to that same sprite object and given the glow and the sound. Each
 * slider also gets a track whose two end transforms become its limits.
 */
using SmartLocalization;
using UnityEngine;

namespace Big2Host {
	public static partial class Scenes {
		/// <summary>
		/// The settings panel on "1TopBar", shown by the menu's "Settings" entry: the cards-left and auto-save boxes,
		/// the computer level, music and sound-effects sliders, and the three language buttons.
		/// </summary>
		static GameObject SettingsPanel(GameObject bar) {
			AllSettingsScript all = bar.GetComponent<AllSettingsScript>();
			GameObject panel = Panel("SettingsPanel", bar.GetComponent<TopBarScript>(), "Settings", -1);
			// Both arrays are shared by every checkbox and slider: index 0 is the unchecked or
			// raised look, index 1 the checked or pressed one.
			Sprite[] box = Sprites("unchecked", "checked"), handle = Sprites("slider up", "slider down");

			// Rows run from y 3 down to -1, one unit apart; checkboxes pass no sprite here.
			ButtonSound s = Control("ShowCardsLeft", panel, "Settings.CardsLeft", 3, null);
			Add<CardsLeftCheckbox>(s.gameObject, c => { c._allSettings = all; c._uncheckedSprite = box[0]; c._checkedSprite = box[1]; c._Glow = Glow(s); c._AudioPitch = s; });
			ButtonSound a = Control("AutoSave", panel, "Settings.AutoSave", 2, null);
			Add<AutoSaveCheckbox>(a.gameObject, c => { c._uncheckedSprite = box[0]; c._checkedSprite = box[1]; c._Glow = Glow(a); c._AudioPitch = a; });

			ButtonSound l = Control("ComputerLevel", panel, "Settings.ComputerLevel", 1, "slider up");
			// The limits sit at panel x 1 and 5, so the handle, placed at x 1, starts at the left
			// end.
			Transform[] t = Track(panel, 1);
			Add<ComputerLevelSlider>(l.gameObject, c => { c._SliderUp = handle[0]; c._SliderDown = handle[1]; c._Glow = Glow(l); c._AudioPitch = l; c._allSettings = all; c.leftLimit = t[0]; c.rightLimit = t[1]; });
			ButtonSound m = Control("MusicLevel", panel, "Settings.Music", 0, "slider up");
			Transform[] u = Track(panel, 0);
			Add<MusicLevelSlider>(m.gameObject, c => { c._SliderUp = handle[0]; c._SliderDown = handle[1]; c._Glow = Glow(m); c._AudioPitch = m; c._allSettings = all; c.leftLimit = u[0]; c.rightLimit = u[1]; });
			ButtonSound f = Control("SoundFxLevel", panel, "Settings.SoundFx", -1, "slider up");
			Transform[] v = Track(panel, -1);
			Add<SoundFxLevelSlider>(f.gameObject, c => { c._SliderUp = handle[0]; c._SliderDown = handle[1]; c._Glow = Glow(f); c._AudioPitch = f; c._allSettings = all; c.leftLimit = v[0]; c.rightLimit = v[1]; });

			// These are bare text meshes at y -2.5, so they get no click sound or glow.
			Add<LanguageEnButton>(Text("English", panel, "English", -3, -2.5f).gameObject);
			Add<LanguageHkButton>(Text("HongKong", panel, "香港", 0, -2.5f).gameObject);
			Add<LanguageTwButton>(Text("Taiwan", panel, "台灣", 3, -2.5f).gameObject);
			return panel;
		}

		/// <summary>A row of the panel: its label in the chosen language, and the control, which clicks and glows.</summary>
		static ButtonSound Control(string name, GameObject panel, string key, float y, string sprite) {
			Add<AlrilioLocalizeTextMesh>(Text(name + "Label", panel, "", -3, y).gameObject, l => l.localizedKey = key);
			ButtonSound s = Add<ButtonSound>(Sprite(name, panel, sprite, 1, y).gameObject, b => b._SoundClip = new AudioClip("click"));
			Sprite("Glow", s.gameObject, "glow");
			return s;
		}

		/// <summary>
		/// This relies on the child named Glow that Control creates; if either name changes, Find
		/// returns null and this line throws.
		/// </summary>
		static GameObject Glow(ButtonSound control) { return control.transform.Find("Glow").gameObject; }

		/// <summary>A slider's track, from its left limit to its right limit.</summary>
		static Transform[] Track(GameObject panel, float y) {
			GameObject track = Sprite("Track", panel, "slider track", 3, y).gameObject;
			return new[] { Obj("Left", track, -2).transform, Obj("Right", track, 2).transform };
		}
	}
}
