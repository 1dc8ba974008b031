using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Online play through the host's scenes and the in-process game server: the lobby and its tables, a hand to the
/// score card, a private table joined by name, leaving and rejoining, and the client's own check of a move. Friends
/// are second clients on the same server; GameServer.Rng 1 deals 3♦ to the table's creator.
/// </summary>
public class OnlineTests {
	static Play Start(int fillerDelay = 0) {
		FB.LogOut();
		GameServer.FillerDelay = fillerDelay;
		GameServer.Rng = new System.Random(1);
		Play p = new Play();
		p.Do("wait 1");
		return p;
	}

	static string Scene { get { return SceneManager.GetActiveScene().name; } }
	static string Text(string path) { return GameObject.Find(path).GetComponent<TextMesh>().text; }
	static RemoteServerConnector Table { get { return GameObject.Find("Connector").GetComponent<RemoteServerConnector>(); } }
	static UserGamePlayer Me { get { return Table.player; } }

	static Big2LoadBalancingClient Friend(string name) {
		Big2LoadBalancingClient f = new Big2LoadBalancingClient("localhost", "5055");
		f.LocalPlayer.SetCustomProperties(new Hashtable { { "uid", name }, { "loginType", 1 }, { "score", 0 }, { "played", 0 }, { "image", "http://localhost/" + name + ".png" } }, null, null);
		f.LoginWithFB("fb-" + name);
		Pump(f, ClientState.ConnectedToMasterserver);
		return f;
	}

	static void Pump(Big2LoadBalancingClient f, ClientState state) {
		for (int i = 0; i < 20 && f.State != state; i++) f.UpdateLoop();
		Assert.Equal(state, f.State);
	}

	static void Ready(Play p) {
		Assert.True(p.Until(() => GameObject.Find("Ready") != null));
		p.Do("tap Ready");
		Assert.True(p.Until(() => GameObject.Find("5inHAND").transform.childCount == 13));
	}

	[Fact]
	public void AGuestSeesTheOpenTablesAndJoinsOneByTappingItsRow() {
		using (Play p = Start()) {
			Big2LoadBalancingClient ann = Friend("ann");
			ann.OpJoinLobby(new TypedLobby("NormalLobby", LobbyType.Default));
			Pump(ann, ClientState.JoinedLobby);
			ann.CreateRandomTable();
			Pump(ann, ClientState.Joined);
			Debug.ShowLogs = true;
			p.Do("tap PlayAsGuest", "wait 1");
			Assert.DoesNotContain(Big2PhotonClient.Instance()._jwtToken, p.Output + Big2PhotonClient.Instance().DebugOutput); // the login's token stays out of the logs
			Assert.Equal("Normal", Text("Lobby/RoomName"));
			Assert.Equal("Player1 1 / 4", Text("0TableRow/Name") + " " + Text("0TableRow/Seats"));
			p.Do("drag 0TableRow 0 0.2", "wait 1"); // a drag released on the row is no tap
			Assert.Equal("03OnlineLobby", Scene);
			p.Do("tap 0TableRow", "wait 1");
			Assert.True(p.Until(() => GameObject.Find("Player0/Seated/Name") != null));
			Assert.Equal(new[] { "Player1", "Guest2", "Bot 2", "Bot 3" }, Enumerable.Range(0, 4).Select(i => Text("Player" + i + "/Seated/Name")));
			Assert.Equal("Player1", Text("Seat3/Name")); // the table's seat left of the guest shows its player
			// a passer-by whose picture arrives after it has left again
			Big2LoadBalancingClient bob = Friend("bob");
			bob.OpJoinRoom(ann.CurrentRoom.Name, null);
			Pump(bob, ClientState.Joined);
			bob.OpLeaveRoom();
			bob.UpdateLoop();
			p.Do("wait 1");
			Assert.DoesNotContain("Exception", p.Output.ToString());
			Assert.Equal("Bot 7", Text("Player2/Seated/Name"));
		}
	}

	[Fact]
	public void AHandIsPlayedToTheScoreCardAndTheLoginLeadsBackToTheLobby() {
		using (Play p = Start()) {
			p.Do("tap PlayAsGuest", "wait 1", "tap QuickPlay");
			Ready(p);
			while (!Table.gameOver) {
				p.Until(() => Me.IsMyTurn() || Table.gameOver, 20);
				if (Me.IsMyTurn()) p.Do("tap Hint", "tap Play");
			}
			Assert.True(p.Until(() => GameObject.Find("Rows/0TableRow/Round") != null && Text("Rows/0TableRow/Round") == "1", 15));
			int[] row = Enumerable.Range(0, 4).Select(i => int.Parse(Text("Rows/0TableRow/Score" + i))).ToArray();
			Assert.Equal(0, row.Sum());
			Assert.Equal(row[0], Big2PhotonClient.Instance()._score);
			// a lost hand with insurance: the own total pays half, on the card and in the player's score
			Big2PhotonClient.Instance().OnEvent(new EventData { Code = Big2PhotonEventCode.TableScoreing, Parameters = new Dictionary<byte, object> {
				{ Big2PhotonParameterKey.score, new[] { -10, 10, 0, 0 } }, { Big2PhotonParameterKey.cards, new[] { 51 } }, { Big2PhotonParameterKey.achievements, new int[0] },
				{ Big2PhotonParameterKey.scoreMultiplier, new[] { 2f, 2f, 2f, 2f } }, { Big2PhotonParameterKey.scoreInsurances, new[] { 0.5f, 0.5f, 0.5f, 0.5f } }, { Big2PhotonParameterKey.pointMultiplier, 1 } } });
			Assert.Equal(row[0] - 5, Table.scoreList.Last()[0]);
			Assert.Equal(row[0] - 5, Big2PhotonClient.Instance()._score);
			// a win of 30 points and no power-up: the show closes once its coins have flown, though they outlast its clip
			Assert.True(p.Until(() => GameObject.Find("TheyWin") == null, 15));
			p.Do("wait 4"); // the last show's clip has run out
			Big2PhotonClient.Instance().OnEvent(new EventData { Code = Big2PhotonEventCode.TableScoreing, Parameters = new Dictionary<byte, object> {
				{ Big2PhotonParameterKey.score, new[] { 300, -100, -100, -100 } }, { Big2PhotonParameterKey.cards, new[] { 51 } }, { Big2PhotonParameterKey.achievements, new int[0] },
				{ Big2PhotonParameterKey.scoreMultiplier, new[] { 1f, 1f, 1f, 1f } }, { Big2PhotonParameterKey.scoreInsurances, new[] { 1f, 1f, 1f, 1f } }, { Big2PhotonParameterKey.pointMultiplier, 1 } } });
			Assert.True(p.Until(() => GameObject.Find("TheyWin") == null, 15));
			p.Do("tap LeaveTable", "wait 1", "tap BackToMenu", "wait 1", "tap Online", "tap LoginOverlay/Login", "wait 1");
			Assert.Equal("03OnlineLobby", Scene); // logged in, the overlay's login leads to the lobby
			Assert.Equal((row[0] + 295).ToString(), Text("1TopBar/Score"));
			p.Do("tap LobbyLogout", "wait 1");
			Assert.Equal("02Menu2_02", Scene);
			Assert.Equal("0", Text("1TopBar/Score")); // the logout cleared the profile
		}
	}

	[Fact]
	public void TheClientRefusesAMoveOutOfTurnWithout3DOrAgainstTheRules() {
		using (Play p = Start(3)) {
			p.Do("tap PlayAsGuest", "wait 1", "tap QuickPlay");
			Ready(p);
			Assert.True(Me.IsMyTurn());
			Table.sendMove(0, new[] { 4 });
			Assert.Equal("No 3 of D", Text("Toast/Message"));
			Table.sendMove(0, new[] { 0, 5 });
			Assert.Equal("Big 2 Rules violation 2 moveTobeat = 0 InvalidPokerHand", Text("Toast/Message"));
			p.Do("tap 3D", "tap Play");
			Assert.True(p.Until(() => Table.next == 1));
			Table.sendMove(0, new[] { 51 });
			Assert.Equal("Not his turn next 1 pos = 0", Text("Toast/Message"));
			Assert.Equal(12, Me.myCards.Count);
		}
	}

	[Fact]
	public void AThreeOfAKindEarnsItsAchievementOnceForTheAccount() {
		using (Play p = Start()) {
			GameServer.Rng = new System.Random(47); // the guest holds 3D, three jacks and three aces
			p.Do("tap PlayAsGuest", "wait 1", "tap QuickPlay");
			Ready(p);
			p.Do("tap 3D", "tap Play");
			Assert.True(p.Until(() => Me.IsMyTurn() && Table.moveToBeat == null));
			p.Do("tap JD", "tap JC", "tap JH", "tap Play", "wait 0.5");
			Assert.Equal("The Three", Text("AchievementItem(Clone)/Name"));
			Assert.Equal(1, Big2PhotonClient.Instance().Points);
			Assert.True(p.Until(() => Me.IsMyTurn() && Table.moveToBeat == null));
			p.Do("tap AC", "tap AH", "tap AS", "tap Play", "wait 0.5");
			Assert.Equal(6, Me.myCards.Count);
			Assert.Equal(1, Big2PhotonClient.Instance().Points); // no second time
			p.Do("tap LeaveTable", "wait 1", "tap LobbyLogout", "wait 1", "tap PlayAsGuest", "wait 1");
			Assert.Equal("1", Text("1TopBar/Points")); // the account kept the points
		}
	}

	[Fact]
	public void AnAchievementAtATableWhoseSceneFoundNoAlertPanelIsSkipped() {
		using (Play p = Start()) {
			GameServer.Rng = new System.Random(47);
			GameObject alert = GameObject.Find("0Alert");
			p.Do("tap PlayAsGuest", "wait 1");
			alert.SetActive(false);
			p.Do("tap QuickPlay");
			Ready(p);
			alert.SetActive(true);
			p.Do("tap 3D", "tap Play");
			Assert.True(p.Until(() => Me.IsMyTurn() && Table.moveToBeat == null));
			p.Do("tap JD", "tap JC", "tap JH", "tap Play", "wait 0.5");
			Assert.Equal(1, Big2PhotonClient.Instance().Points);
			Assert.Null(GameObject.Find("AchievementItem(Clone)"));
			// the same for an achievement of a won hand, and the win show still closes
			Big2PhotonClient.Instance().OnEvent(new EventData { Code = Big2PhotonEventCode.TableScoreing, Parameters = new Dictionary<byte, object> {
				{ Big2PhotonParameterKey.score, new[] { 10, -10, 0, 0 } }, { Big2PhotonParameterKey.cards, new[] { 51 } }, { Big2PhotonParameterKey.achievements, new[] { 0 } },
				{ Big2PhotonParameterKey.scoreMultiplier, new[] { 1f, 1f, 1f, 1f } }, { Big2PhotonParameterKey.scoreInsurances, new[] { 1f, 1f, 1f, 1f } }, { Big2PhotonParameterKey.pointMultiplier, 1 } } });
			Assert.True(p.Until(() => GameObject.Find("TheyWin") == null, 15));
			Assert.DoesNotContain("Exception", p.Output.ToString());
		}
	}

	[Fact]
	public void APlayerLoggedOutMidHandRejoinsItWithItsPassesAndLeavesForTheLobby() {
		using (Play p = Start(3)) {
			p.Do("tap FacebookLogin", "wait 1", "tap QuickPlay");
			Ready(p);
			Assert.True(p.Until(() => {
				if (Me.IsMyTurn() && Table.moveToBeat == null) p.Do("tap Hint", "tap Play");
				else if (Me.IsMyTurn()) p.Do("tap Pass");
				return Table.consecutivePass == 1;
			}));
			GameServer.FillerDelay = 1000;
			p.Do("tap MenuButton", "tap Account", "tap Logout", "wait 1");
			Assert.Equal("02Menu2_02", Scene);
			p.Do("tap FacebookLogin");
			Assert.True(p.Until(() => Scene == "05OnlineGamePlay3" && Me.myCards.Count > 0));
			Assert.True(Table.consecutivePass > 0); // the passes of the trick came back with the table
			Assert.Equal(Big2PhotonClient.Instance()._remoteGameState.consecutivePass, Table.consecutivePass);
			Assert.Equal(Big2PhotonClient.Instance()._remoteGameState.hand.OrderBy(c => c), Me.myCards.Select(c => c.cardValue).OrderBy(c => c));
			p.Do("tap LeaveTable", "wait 1");
			Assert.Equal("03OnlineLobby", Scene);
			FB.LogOut();
		}
	}

	[Fact]
	public void APrivateTableJoinedByNameOffersInvitesAndPracticeWhileWaiting() {
		using (Play p = Start()) {
			Big2LoadBalancingClient ann = Friend("ann");
			ann.OpCreateRoom("friends", new RoomOptions { MaxPlayers = 4, IsVisible = false, CustomRoomProperties = new Hashtable { { "private", true } } }, new TypedLobby("Private", LobbyType.Default), null);
			Pump(ann, ClientState.Joined);
			GameObject bar = GameObject.Find("1TopBar");
			bar.SetActive(false); // a lobby without the top bar still draws the table's name field
			p.Do("tap FacebookLogin", "wait 1", "type table_name friends", "tap JoinPrivate");
			bar.SetActive(true);
			Assert.True(p.Until(() => GameObject.Find("Practice") != null));
			Assert.Equal(new[] { false, false, true, true }, Enumerable.Range(0, 4).Select(i => GameObject.Find("Player" + i + "/Invite") != null));
			p.Do("tap Player2/Invite");
			Assert.Equal("Invitation Sent", Text("0AlertItem(Clone)/Title"));
			string save = PlayerPrefs.GetString("GameState");
			p.Do("tap Alert.OK", "tap Practice", "wait 1");
			Assert.Equal("09PractiseMode", Scene);
			Ready(p);
			p.Do("tap ScoreMenu", "wait 1", "tap Leave", "wait 2");
			Assert.Equal("05OnlineGamePlay3", Scene);
			Assert.Equal(save, PlayerPrefs.GetString("GameState")); // practice keeps off the single game's save
			Assert.True(p.Until(() => GameObject.Find("Practice") != null));
			FB.LogOut();
		}
	}
}
