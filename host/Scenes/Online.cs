using UnityEngine;

namespace Big2Host {
	public static partial class Scenes {
		/// <summary>The menu's ways online: the login overlay (which, once logged in, leads to the lobby), as a guest, and with Facebook.</summary>
		static void OnlineEntries() {
			Obj<ConnectButton>("Online", null, null, -3, -3);
			Obj<SkipButton>("PlayAsGuest", null, null, 0, -3);
			Obj<FBLoginButton>("FacebookLogin", null, f => f._big2Client = Big2PhotonClient.Instance(), 3, -3);
		}

		/// <summary>
		/// "03OnlineLobby": the room's name, the open tables (a scrolled list of LobbyTableRow rows), the private
		/// table's name field with create and join, and the buttons the scene wired to LobbySceneScript.
		/// </summary>
		static void Lobby() {
			MainCamera();
			LobbySceneScript lobby = Obj<LobbySceneScript>("Lobby");
			lobby._roomNameMesh = Text("RoomName", lobby.gameObject, "", 0, 3);
			GameObject list = Obj("TableList", null, 0, 2);
			Add<BoxCollider2D>(list, b => b.size = new Vector2(8, 4));
			GameObject content = Obj("Tables", list);
			AlrilioScrollView scroll = Add<AlrilioScrollView>(list, s => s.target = content);
			GameObject row = Obj("Row");
			Add<BoxCollider2D>(row, b => b.size = new Vector2(8, 0.6f));
			Add<LobbyTableRow>(row, r => { r.background = Sprite("Stripe", row, "stripe"); r.tablenameMesh = Text("Name", row, "", -2); r.seatMesh = Text("Seats", row, "", 2); });
			lobby._openTables = Add<OpenTablesTable>(content, t => {
				t._lobbyScene = lobby;
				t._scrollView = scroll;
				t._rowPrefab = Engine.Prefab(row);
				t._emptyLabel = Text("NoTables", list, "no open tables").gameObject;
			});

			PrivateTableScript table = Obj<PrivateTableScript>("PrivateTable", null, p => p.textFieldStyle = new GUIStyle(), 0, -2);
			table._tableField = Sprite("TableName", table.gameObject, "field").gameObject;
			table._tableWaterMark = Sprite("TableNameHint", table._tableField, "hint table name").gameObject;
			Obj<CreatePrivateTable>("CreatePrivate", table.gameObject, c => c._privateTable = table, -2, -1);
			Obj<JoinPrivateTable>("JoinPrivate", table.gameObject, j => j._privateTable = table, 2, -1);

			Button("QuickPlay", null, lobby.JoinAnyTable, -3, -4);
			Button("BackToMenu", null, lobby.BackToMainMenu, 0, -4);
			Button("LobbyLogout", null, lobby.Logout, 3, -4);
		}

		/// <summary>
		/// "05OnlineGamePlay3": the table's seats (RemoteGamePlayer opponents), the connector, the score card with its
		/// practice and invite buttons, the leave button and the chat window with its buttons.
		/// </summary>
		static void OnlineTable() {
			MainCamera();
			TableParts parts = TableSeats(seat => Add<RemoteGamePlayer>(seat), BotSeat);
			RemoteServerConnector connector = Obj<RemoteServerConnector>("Connector", null, c => { c.player = parts.user; c.players = parts.players; });
			ScoreCardScript card = connector.scoreCard = TableCard(parts, connector);
			card._practiceButton = Obj<PracticeButton>("Practice", parts.buttons, null, 2, 0, false).gameObject;
			card.inviteButtons = new GameObject[4];
			for (int i = 0; i < 4; i++) card.inviteButtons[i] = Obj<InviteFriendButton>("Invite", card.playerInfos[i].gameObject, b => b._server = connector, 0, 0, false).gameObject;
			Obj<OnlineLeaveTableButton>("LeaveTable", null, b => b._connector = connector, -6, 4);

			ChatMenuScript chat = Obj<ChatMenuScript>("ChatMenu", null, c => c._SoundClip = new AudioClip("chat message"), 0, 1);
			GameObject window = Obj("Window", chat.gameObject);
			Add<Shown>(chat.gameObject, s => { s.animator = Add<Animator>(chat.gameObject); s.target = window; });
			chat.chatMenuButton1 = ChatButton("Chat", null, chat, 6, 3);
			chat.chatMenuButton2 = ChatButton("CloseChat", window, chat, 3, 2);
		}

		static ChatMenuButton ChatButton(string name, GameObject parent, ChatMenuScript chat, float x, float y) {
			return Obj<ChatMenuButton>(name, parent, b => { b._chatMenu = chat; b._blink = Sprite("Blink", b.gameObject, "blink", 0, 0, false).gameObject; }, x, y);
		}
	}
}
