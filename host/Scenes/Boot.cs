/*
 * Builds the objects later scenes rely on: the camera, the alert panel with its item prefabs and
 * spinner, the top bar with its stats, menu, music and settings, and the photon client, then the
 * account and top-bar panels. The order matters because Accounts reads the top bar's
 * AllSettingsScript and both panel builders take the client.
 */
using System;
using SmartLocalization;
using UnityEngine;

namespace Big2Host {
	public static partial class Scenes {
		/// <summary>
		/// Build index 0: the objects that live through every scene (each kept by DontDestroy), then LoadMenuScene.
		/// </summary>
		static void Boot(bool toMenu) {
			MainCamera();
			AlertPanel alerts = Obj<AlertPanel>("0Alert");
			Add<DontDestroy>(alerts.gameObject);
			alerts._display = Obj("Display", alerts.gameObject, 0, 0, false);
			alerts._itemPrefab = AlertItem();
			alerts._achievementHolder = Obj("Achievements", alerts.gameObject, 0, 3);
			alerts._achievementPrefab = AchievementItem();
			alerts._spinnerPanel = Obj("Spinner", alerts.gameObject, 0, 0, false);
			Text("Text", alerts._spinnerPanel, "...");

			GameObject bar = Obj("1TopBar", null, 0, 4.5f);
			Add<DontDestroy>(bar);
			TopBarScript top = Add<TopBarScript>(bar);
			top._pointsText = Text("Points", bar, "0", -4);
			top._scoreText = Text("Score", bar, "0", -2);
			top._gamesText = Text("Games", bar, "0", 0);
			top._streakText = Text("Streak", bar, "0", 2);
			top._menu = Obj("Menu", bar, 4, -1, false);
			// The music AudioSource loops its clip and starts playing while the scene is still
			// being built.
			Add<AllSettingsScript>(bar)._musicControl = Add<MusicControlScript>(bar, m => m._music = Obj<AudioSource>("Music", bar, a => { a.clip = new AudioClip("music"); a.loop = true; a.Play(); }));
			SettingsPanel(bar);

			Big2PhotonClient client = Obj<Big2PhotonClient>("Big2PhotonClient", null, c => {
				// serverHost was stored by Register before any builder runs.
				c.ServerIP = serverHost;
				c._topbar = top;
				c._alertPanel = alerts;
				c._defaultSprite = new Sprite("default headshot");
				c.serverSprite = new Sprite("server");
			});
			Accounts(alerts, top, client);
			TopBarPanels(alerts, top, client);
			Add<DontDestroy>(Obj<LanguageManager>("LanguageManager").gameObject);
			Add<DontDestroy>(Obj<AlrilioRevMobBanner>("0Revmob").gameObject);
			// Register passes true only when no start scene was named; a named scene is loaded by
			// the host instead of the menu.
			if (toMenu) Obj<LoadMenuScene>("LoadMenuScene");
		}

		/// <summary>AlertPanel's alert item prefab: a title and a message; AlertItemScript adds a button a key.</summary>
		static GameObject AlertItem() {
			GameObject item = Obj("AlertItem");
			AlertItemScript s = Add<AlertItemScript>(item);
			Sprite("Background", item, "alert");
			s._title = Text("Title", item, "", 0, 1);
			s._message = Text("Message", item, "", 0, 0);
			// The item is built as an ordinary object and handed to Engine.Prefab, whose result is
			// what AlertPanel keeps.
			return Engine.Prefab(item);
		}

		static GameObject AchievementItem() {
			GameObject item = Obj("AchievementItem");
			AchievementItemScript s = Add<AchievementItemScript>(item);
			Sprite("Badge", item, "achievement");
			s._nameMesh = Text("Name", item, "", 0, 0.5f);
			s._descriptionMesh = Text("Description", item);
			s._pointMesh = Text("Points", item, "", 0, -0.5f);
			return Engine.Prefab(item);
		}
	}
}
