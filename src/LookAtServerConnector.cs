/*
 * Drives a spectator's view of a four-seat card table from network events; it never sends moves,
 * and it only logs an error if a hand arrives. Start subscribes four handlers on the shared client
 * singleton and OnDestroy removes them. Join and Leave events refill seat info and reset the score
 * list. Move events update cards left, the cards shown per seat and a pass counter, and score
 * events append a running-total row. The players, tableCards, scoreList, gameOver and tableName
 * fields are not declared in this class.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;

public class LookAtServerConnector : ServerConnector {
	public ScoreCardScript scoreCard;

	/// <summary>
	/// Counts moves with no cards in a row. GotMove sets it back to zero after any real play and
	/// after the third pass.
	/// </summary>
	public int consecutivePass = 0;

	private void Start(){
		// gameOver starts true so that a leave event before any move is seen still resets that seat
		// and the score card.
		gameOver = true;
		// Seeding a zero row means GotScore always finds a previous row, even before
		// ResetScoreCard replaces the list.
		scoreList = new List<int[]>();
		scoreList.Add(new int[]{0,0,0,0});

		Big2PhotonClient client = Big2PhotonClient.Instance ();
		client._stateChangeHandler += ClientStateChange;
		client._eventHandler += GameplayEventHandler;
		client._operationHandler += OnOperationResponse;
		client._userInfoImageHandler += UserInfoImageUpdated;

		for (int i = 0; i < 4; i++){
			// loop through all players, this will also add self to player list
			UserInfo info = Big2PhotonClient.Instance ().userinfos[i];
			// Seats with no info or no uid also get their position set here; occupied seats only
			// receive their info.
			if (info == null || info.uid == null) {
				players[i].SetGamePlayerInfo(info);
				players[i].position = i;
				continue;
			}
			players[i].SetGamePlayerInfo(info);
		}
		ResetScoreCard ();
		// One entry per seat; null means that seat has no cards shown on the table.
		tableCards = new List<int>[4];
		for (int j = 0; j < 4; j++) {
			// clear table cards
			tableCards[j] = null;
		}
	}

	private void OnGUI () {
	}
	private void OnDestroy(){
		// Removes the same four delegates added in Start; otherwise the singleton would keep
		// calling into a destroyed object.
		Big2PhotonClient.Instance()._stateChangeHandler -= ClientStateChange;
		Big2PhotonClient.Instance()._eventHandler -= GameplayEventHandler;
		Big2PhotonClient.Instance()._operationHandler -= OnOperationResponse;
		Big2PhotonClient.Instance()._userInfoImageHandler -= UserInfoImageUpdated;
	}

	public void UserInfoImageUpdated(int tablePosition){
		// tablePosition indexes both players and userinfos, so it must be 0 to 3.
		players [tablePosition].SetSprite (Big2PhotonClient.Instance ().userinfos [tablePosition].sprite);
		scoreCard.UpdateProfiles ();
	}

	public void ClientStateChange(Big2PhotonClient.Big2ClientState state){
		Debug.Log ("Look At client state chagned " + state);
		switch (state) {
		case Big2PhotonClient.Big2ClientState.Disconnected:
			{
				break;
			}
		case Big2PhotonClient.Big2ClientState.Disconnecting:
			{
				break;
			}
		case Big2PhotonClient.Big2ClientState.LoggedIn:
			{
				break;
			}
		case Big2PhotonClient.Big2ClientState.EnteringRoom:
			{
				break;
			}
		case Big2PhotonClient.Big2ClientState.InRoom:
			{
				break;
			}
		case Big2PhotonClient.Big2ClientState.LookingAtTable:
			{
				break;
			}
		case Big2PhotonClient.Big2ClientState.EnteringTable:
			{
				AlertPanel.Instance().showSpinner();
                break;
			}
		case Big2PhotonClient.Big2ClientState.InTable:
			{
				AlertPanel.Instance().hideSpinner();
                // The spinner shown on EnteringTable is hidden before the gameplay scene loads.
                UnityEngine.SceneManagement.SceneManager.LoadScene("05OnlineGamePlay3");
				break;
			}
		case Big2PhotonClient.Big2ClientState.LeavingTable:
			{
				break;
			}
		case Big2PhotonClient.Big2ClientState.LoggingOut:
			{
				break;
			}
		default:
			{
				break;
			}
		}
	}

	public void GameplayEventHandler(EventData photonEvent){
		Debug.Log ("Event data in RemoteServerConnector");
		switch (photonEvent.Code) {
		case EventCode.Join:
			{
				// user entered room
				int position = (int)photonEvent.Parameters [(byte)Big2Enum.Big2EventParameterCodes.ActorNr];

				// ActorNr is used directly as a seat index, so it must be 0 to 3.
				UserInfo info = Big2PhotonClient.Instance().userinfos[position];

				players [position].SetGamePlayerInfo (info);
				players [position].position = position;

				// update profile img and name for score card.
				scoreCard.UpdateProfiles();
				ResetScoreCard ();
				break;
			}
		case EventCode.Leave:
			{
				// user left room
				Debug.Log ("TODO : Leave Event in remoteserverconnector");
				int position = (int)photonEvent.Parameters [(byte)Big2Enum.Big2EventParameterCodes.ActorNr];
				// Between games, the leaving seat is refreshed, scores are reset, the score card
				// is hidden and all seat messages are cleared. During a game the event is only
				// logged.
				if (gameOver) {
					Debug.Log ("GAME OVER!!!!");
					UserInfo info = Big2PhotonClient.Instance().userinfos[position];

					players [position].SetGamePlayerInfo (info);
					players [position].position = position;

					// update profile img and name for score card.
					scoreCard.UpdateProfiles();
					ResetScoreCard ();
					scoreCard.ShowScoreCard (false);
					for (int i = 0; i < 4; i++) {
						players [i].SetMessage (string.Empty);
					}
				} else {
					Debug.Log ("NOT GAME OVER!!!!");
				}
				break;
			}
		case (byte)Big2Enum.Big2CustomEventCodes.NextGameEvent:
			{
				// pre game event
                int position = (int)photonEvent.Parameters[(byte)Big2Enum.Big2EventParameterCodes.ActorNr];
				AlrilioLog.LogDebug("Next game BY " + position);
				// Shows the localized ready text on the seat that asked for the next game.
				players[position].SetMessage(SmartLocalization.LanguageManager.Instance.GetTextValue("GamePlay.Ready!"));
				break;
			}
		case (byte)Big2Enum.Big2CustomEventCodes.HandEvent:
			{
				Debug.LogError("Got Hand, but i am only looking!!!!");
				break;
			}
		case (byte)Big2Enum.Big2CustomEventCodes.SendMoveEvent:
			{
				Debug.Log ("I got a move event");
				int position = (int)photonEvent.Parameters [(byte)Big2Enum.Big2EventParameterCodes.ActorNr];
				// Each parameter is cast directly, so a missing key or a different type throws
				// here.
				int[] cards = (int[])photonEvent.Parameters [(byte)Big2Enum.Big2EventParameterCodes.Cards];
				int remaining = (int)photonEvent.Parameters [(byte)Big2Enum.Big2EventParameterCodes.Remaining];
				int[] achievementIds = (int[])photonEvent.Parameters [(byte)Big2Enum.Big2EventParameterCodes.AchievementIds];

				GotMove (position, cards, remaining, achievementIds);
				break;
			}
		case (byte)Big2Enum.Big2CustomEventCodes.ScoreEvent:
			{
				Debug.Log ("I got a score event");
				int[] scores = (int[])photonEvent.Parameters [(byte)Big2Enum.Big2EventParameterCodes.Scores];
				int[] winningMove = (int[])photonEvent.Parameters [(byte)Big2Enum.Big2EventParameterCodes.Cards];
				int[] achievementIds = (int[])photonEvent.Parameters [(byte)Big2Enum.Big2EventParameterCodes.AchievementIds];

				GotScore (scores, winningMove, achievementIds);
				break;
			}
		default:
			{
				break;
			}
		}
	}

	public void OnOperationResponse(OperationResponse operationResponse){
		switch (operationResponse.OperationCode) {
		case (byte)Big2Enum.Big2OpCode.LoginOp:
			{
				break;
			}
		case (byte)Big2Enum.Big2OpCode.LeaveTableOp:
			{
				AlertPanel.Instance().hideSpinner();
				AlrilioLog.LogDebug("Leave Table Op, handled by RemoteServerConnector");
				HandleLeaveTableResponse (operationResponse);
				break;
			}
		case (byte)Big2Enum.Big2OpCode.LogoutOp:
			{
				break;
			}
		case (byte)Big2Enum.Big2OpCode.SendMoveOp:
			{
				AlrilioLog.LogDebug("Sendmove response");
				HandleMoveResponse (operationResponse);
				break;
			}
		default:
			{
				Debug.Log (string.Format ("Unhandled Operation Result: {0}", operationResponse.OperationCode));
				break;
			}
		}
	}

	private void HandleMoveResponse(OperationResponse operationResponse){
		// A successful move response needs no action; a failure is only logged.
		if (operationResponse.ReturnCode == 0) {
		} else {
			Debug.Log (operationResponse.DebugMessage);
		}
	}

	private void HandleLeaveTableResponse(OperationResponse operationResponse){
		// On success the score card is turned off with the lobby scene name. On failure the
		// server's message is shown in an alert.
		if (operationResponse.ReturnCode == 0) {
			scoreCard.TurnScoreCardOff("03OnlineLobby");
		} else {
			Debug.Log (operationResponse.DebugMessage);
			AlertPanel.Instance().addAlert(string.Empty, operationResponse.DebugMessage , new string[]{ "Alert.OK" });
		}
	}

	public override bool isTableFull(){
		return Big2PhotonClient.Instance ().IsTableFull ();
	}

	public override bool canInvitePeople (){
		return false;
	}
	
	public override void invitePeople(){
	}

	// clear the players table to prepare for next game
	public override void clearTable(){
		for (int i = 0; i < 4; i++) {
			// Every seat goes back to a full count of 13 cards and shows no played cards.
			players[i].SetCardsLeft (13);
			players[i].SetPlayedCards (null);
			tableCards [i] = null;
		}
	}

	public override void nextGame(int[] pregameItems){
		// no need
	}

	public void GotHand(int[] hand){
	}

	public override void sendMove(int useless, int[] cards){
		// no need
	}

	private void GotMove(int position, int[] cards, int remaining, int[] achievementIds){
		// Any move marks a game in progress, so a Leave event no longer resets the score card
		// until a seat reaches zero cards.
		gameOver = false;
		players [position].SetCardsLeft (remaining);
		tableCards [position] = new List<int>(cards);
		// The seat after the mover loses its old table cards, because its own next move replaces
		// them. For example, a move by seat 3 clears seat 0.
		int next = (position+1) % 4;
		tableCards [next % 4] = null;
		// An empty card array is a pass. For example, a play followed by three passes counts 1, 2
		// and 3, then clears every seat's table cards and sets the counter back to 0.
		if (cards.Length == 0) {
			consecutivePass++;
			if (consecutivePass == 3) {
				// have 3 consecutive pass
				for (int i = 0; i < 4; i++){
					tableCards[i] = null;
				}
				consecutivePass = 0;
			}
		} else {
			consecutivePass = 0;
		}

		for (int i = 0; i < 4; i++){
			// Each player object is told about the same move, including who made it.
			players[i].GotMove(position, remaining, cards, achievementIds, 1);
		}

		// When the mover has no cards left, the game ends, which lets a later Leave event reset
		// the table.
		if (remaining == 0) {
			gameOver = true;
		}
	}

	private void GotScore(int[] scores, int[] winningMove, int[] achievementIds){
		// Adds this round's scores to the last row. For example, {10,0,5,0} plus {3,-1,0,2} gives
		// {13,-1,5,2}. The scores array needs at least four entries.
		int[] previous = scoreList [scoreList.Count - 1];
		int[] current = new int[4];
		for (int i = 0; i < 4; i++) {
			current [i] = previous [i] + scores [i];
		}
		scoreList.Add (current);

		scoreCard.Refresh ();
	}

	public override void leaveTable(){
		// The spinner appears only when LeaveTable returns true; the LeaveTableOp response hides
		// it.
		if (Big2PhotonClient.Instance ().LeaveTable ()) {
			AlertPanel.Instance().showSpinner();
		}
	}
	
	public override ServerType getServerType(){
		return ServerType.Looking;
	}

	// reset scoreCard for new game
	private void ResetScoreCard(){
		// The single new row starts from each seat's stored score, with 0 for empty seats.
		scoreList.Clear ();
		int[] scores = new int[4];
		for (int i = 0; i < 4; i++) {
			UserInfo info = Big2PhotonClient.Instance ().userinfos [i];
			if (info == null || info.uid == null) {
				scores [i] = 0;
			} else {
				scores [i] = info.score;
			}
		}
		scoreList.Add (scores);
		// update
		scoreCard.Refresh ();
	}

	public void JoinTable(){
		Debug.Log ("Join Table " + tableName);
		// Uses the tableName field, which is not declared in this class.
		Big2PhotonClient.Instance ().JoinTable(tableName);
	}

	public override bool ReadyWaitingForOthers(){
		return false;
	}
}
