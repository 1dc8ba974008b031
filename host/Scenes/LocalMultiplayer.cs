using UnityEngine;

namespace Big2Host {
	public static partial class Scenes {
		/// <summary>
		/// The menu's local table entries. "Local" wakes "11MultiClient" (MultiPeerClient, kept across loads by
		/// DontDestroy; asleep until then, so the game against bots finds none) and shows Host and Join, wired to its
		/// becomeAServer and becomeAClient.
		/// </summary>
		static void LocalPlay() {
			GameObject client = Obj("11MultiClient", null, 0, 0, false);
			MultiPeerClient peer = Add<MultiPeerClient>(client, c => { c.userAvatar = new Sprite("user avatar"); c.botAvatars = Sprites("bot avatar 1", "bot avatar 2", "bot avatar 3"); });
			Add<DontDestroy>(client);
			GameObject panel = Obj("LocalPanel", null, 0, -3, false);
			Button("Host", panel, peer.becomeAServer, -1, 0);
			Button("Join", panel, peer.becomeAClient, 1, 0);
			Button("Local", null, () => { client.SetActive(true); panel.SetActive(true); }, 0, -3);
		}
	}
}
