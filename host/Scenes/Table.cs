using System;
using UnityEngine;

namespace Big2Host {
	public static partial class Scenes {
		/// <summary>
		/// "04HostMultiGamePlay4" (the host's table, or the game against three bots when no "11MultiClient" came
		/// from the menu) and "04JoinMultiGamePlay4" (a joiner's table: no local server).
		/// </summary>
		static void Table(bool join) { LocalTable(join, MultiServerConnector.GameType.MultiPlayer); }

		/// <summary>"09PractiseMode": the same table against bots, left back to the online table.</summary>
		static void Practice() { LocalTable(false, MultiServerConnector.GameType.Practice); }

		static void LocalTable(bool join, MultiServerConnector.GameType type) {
			MainCamera();
			Add<LocalMultiPeerClient>(Obj("13LocalMultiClient"), c => { c.userAvatar = new Sprite("user avatar"); c.botAvatars = Sprites("bot avatar 1", "bot avatar 2", "bot avatar 3"); });
			LocalServer server = join ? null : Obj<LocalServer>("LocalServer");
			TableParts parts = TableSeats(seat => Add<RemoteGamePlayer>(seat), BotSeat);
			MultiServerConnector connector = Obj<MultiServerConnector>("Connector", null, c => { c._gameType = type; c.player = parts.user; c.players = parts.players; });
			if (!join) {
				server.botPlayers = new BotGamePlayer[4];
				for (int i = 1; i < 4; i++) server.botPlayers[i] = Obj<BotGamePlayer>("Bot" + i, server.gameObject, b => { b._position = i; b._connector = connector; });
			}
			connector.scoreCard = TableCard(parts, connector);
			GameObject close = Obj("CloseTable", parts.buttons, 2, 0, false);
			Add<CloseTableButton>(close, b => b._server = connector);
			connector.scoreCard._closeTableButton = close;
		}

		/// <summary>An opponent's seat: name, headshot, score, cards left, played cards, bubble and turn bar.</summary>
		static PlayerUIInterface BotSeat(GameObject seat) {
			BotPlayerUI ui = Add<BotPlayerUI>(seat);
			ui._nameMesh = Text("Name", seat);
			ui._headShotRenderer = Sprite("Headshot", seat);
			ui._scoreMesh = Text("Score", seat, "0", 0, -0.5f);
			ui._cardCount = Obj("CardsLeft", seat, 1, 0);
			ui._cardLeftMesh = Text("Count", ui._cardCount, "-");
			ui.playedCards = Slots(seat, 5);
			ui._messageBubble = Bubble(seat);
			ui._progBar = Sprite("TurnBar", seat, "turn bar", 0, -1, false);
			ui._pregameItems = ItemsUI(seat);
			return ui;
		}
	}
}
