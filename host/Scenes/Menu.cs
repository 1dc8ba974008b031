/*
 * Builds the menu on its own camera: single-player and how-to-play buttons, the online and local
 * entries, and a TestAchievement given the alert panel.
 */
using UnityEngine;

namespace Big2Host {
	public static partial class Scenes {
		/// <summary>Build index 2: the menu.</summary>
		static void Menu() {
			MainCamera();
			Obj<SinglePlayerButton>("SinglePlayer", null, null, 0, -1);
			Obj<HTP_HTPMenuButton>("HowToPlay", null, null, 0, -2);
			OnlineEntries();
			LocalPlay();
			Obj<TestAchievement>("TestAchievement", null, t => t._alertPanel = AlertPanel.Instance());
		}
	}
}
