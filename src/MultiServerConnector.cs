/*
 * Bridges a four-seat Big 2 card table to a peer client, which is either a networked client or a
 * local client that hosts itself and fills empty seats with bots. Start picks the client,
 * subscribes to its event and operation callbacks, maps absolute seats to screen slots and may
 * restore a saved single-player game. Incoming events then drive GotHand, GotMove and GotScore,
 * which update the shared turn, table and score state. Outgoing moves pass through sendMove's
 * local rule checks before they reach the peer. Local lifetime stats are read from
 * PreferenceHelper at start and written back after each scored game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

public class MultiServerConnector : ServerConnector
{
	/// <summary>
	/// Start resolves the final mode: Practice is kept only when set beforehand, otherwise a found
	/// network client means MultiPlayer and none means SinglePlayer.
	/// </summary>
	public enum GameType : byte
	{
		SinglePlayer,
		Practice,
		MultiPlayer
	}

	public GameType _gameType = GameType.MultiPlayer;

	private MultiPeerClientInterface _multiPeer;

	public UserGamePlayer player;

	/// <summary>
	/// Absolute seat (0-3) whose turn it is; -1 means unknown, and sendMove then skips its turn and
	/// first-move checks.
	/// </summary>
	public int next = -1;

	/// <summary>
	/// Seat that emptied its hand last game; -1 means no previous winner, so the opening move must
	/// hold card 0.
	/// </summary>
	public int lastWinner = -1;

	/// <summary>
	/// Cards the next play must beat; null means the player may lead freely.
	/// </summary>
	public int[] moveToBeat;

	/// <summary>
	/// Passes in a row since the last real play; the third pass clears the table in GotMove.
	/// </summary>
	public int consecutivePass;

	public bool firstMove = true;

	/// <summary>
	/// Set in GotMove when the slot-1 player is down to one card, and reset by GotHand.
	/// </summary>
	private bool nextGuyLastCard;

	public ScoreCardScript scoreCard;

	/// <summary>
	/// True once this player asked for the next game and before a hand is dealt or a seat empties;
	/// ReadyWaitingForOthers reports it.
	/// </summary>
	public bool _ready;

	public static bool _loadGame = true;

	private TopBarScript _topBarScript;

	private int _totalScore;

	private int _gamesWon;

	private int _playedSince30;

	private int _winstreak;

	private int winningStreak;

	/// <summary>
	/// Serializes sendMove so two calls cannot check and send against the same turn state at once.
	/// </summary>
	private readonly object syncLock = new object();

	private void Start()
	{
		// Lifetime totals come from stored preferences, while winningStreak counts only this
		// session and is compared to the stored best streak in GotScore.
		_totalScore = PreferenceHelper.GetLocalScore();
		_gamesWon = PreferenceHelper.GetLocalWin();
		_playedSince30 = PreferenceHelper.GetLocalPlayed();
		_winstreak = PreferenceHelper.GetLocalStreak();
		winningStreak = 0;
		GameObject topBar = GameObject.Find("1TopBar");
		if (topBar)
		{
			_topBarScript = topBar.GetComponent<TopBarScript>();
			_topBarScript.HidePoints();
		}
		scoreList = new List<int[]>();
		scoreList.Add(new int[4]);
		GameObject multiClient = GameObject.Find("11MultiClient");
		GameObject localMultiClient = GameObject.Find("13LocalMultiClient");
		// Practice is tested first, so it keeps a local bot table even if a network client object
		// exists.
		if (_gameType == GameType.Practice)
		{
			localMultiClient.SetActive(true);
			_multiPeer = localMultiClient.GetComponent<LocalMultiPeerClient>();
			_multiPeer.becomeAServer();
			_multiPeer.FillTableWithBots();
		}
		else if (multiClient)
		{
			_gameType = GameType.MultiPlayer;
			_multiPeer = multiClient.GetComponent<MultiPeerClientInterface>();
			if (localMultiClient)
			{
				localMultiClient.SetActive(false);
				UnityEngine.Object.Destroy(localMultiClient);
			}
		}
		else
		{
			_gameType = GameType.SinglePlayer;
			localMultiClient.SetActive(true);
			_multiPeer = localMultiClient.GetComponent<LocalMultiPeerClient>();
			_multiPeer.becomeAServer();
			_multiPeer.FillTableWithBots();
		}
		// Subscribing here is what routes all later server events and responses into this
		// connector; OnDestroy removes both handlers again.
		_multiPeer._eventHandler += GameplayEventHandler;
		_multiPeer._operationHandler += OperationHandler;
		player.position = _multiPeer._tablePosition;
		// Slot i shows the seat i places after the local player, so slot 0 is always the local
		// player. Example: local seat 2 gives slots 0-3 the seats 2, 3, 0, 1.
		for (int i = 0; i < 4; i++)
		{
			MultiPeerClientInterface.UserInfo userInfo = _multiPeer.userInfos[(player.position + i) % 4];
			if (userInfo.connected)
			{
				players[i].position = (player.position + i) % 4;
				players[i].SetGamePlayerInfo(userInfo);
			}
			else
			{
				players[i].SetGamePlayerInfo(userInfo);
			}
		}
		_ready = false;
		ResetScoreCard();
		next = -1;
		lastWinner = -1;
		moveToBeat = null;
		nextGuyLastCard = false;
		// No game is running until a hand arrives, so Leave events are handled as seat changes
		// rather than as disconnects.
		gameOver = true;
		player.setConnector(this);
		player.GotTable("Multipeer Table", _multiPeer._tablePosition);
		tableName = "Multipeer Table";
		tableCards = new List<int>[4];
		for (int j = 0; j < 4; j++)
		{
			tableCards[j] = null;
		}
		// Only a single-player table with the static _loadGame flag set tries to restore saved
		// state.
		if (_gameType != GameType.SinglePlayer || !_loadGame)
		{
			return;
		}
		GameState state = _multiPeer.loadGame();
		if (state == null)
		{
			next = -1;
			lastWinner = -1;
			moveToBeat = null;
			scoreList.Add(new int[4]);
			scoreCard.Refresh();
			return;
		}
		int[] cardsLeft = new int[4];
		for (int k = 0; k < 4; k++)
		{
			cardsLeft[k] = state.hands[k].Count;
		}
		next = state.turn;
		lastWinner = state.lastWinner;
		moveToBeat = null;
		consecutivePass = 0;
		// Walks back from the seat before next, counting passes until a seat with played cards is
		// found. Example: next = 1 checks seats 0, 3, 2; if seat 0 is empty and seat 3 played,
		// consecutivePass is 1 and seat 3's cards become moveToBeat.
		for (int i = 1; i < 4; i++)
		{
			if (state.tableCards[(next - i + 4) % 4] != null && state.tableCards[(next - i + 4) % 4].Count != 0)
			{
				moveToBeat = state.tableCards[(next - i + 4) % 4].ToArray();
				break;
			}
			consecutivePass++;
		}
		LoadGame("Multipeer Table", _multiPeer._tablePosition, state.scores, state.round, state.inGame, state.lastWinner, state.hands[0].ToArray(), state.turn, cardsLeft, consecutivePass, moveToBeat);
		_multiPeer.savedGameLoaded(state);
	}

	/// <summary>
	/// Unhooks both callbacks so the peer no longer calls into this destroyed component, and turns
	/// the top bar's points back on.
	/// </summary>
	private void OnDestroy()
	{
		if (_topBarScript)
		{
			_topBarScript._showPoints = true;
		}
		if (_multiPeer != null)
		{
			_multiPeer._eventHandler -= GameplayEventHandler;
			_multiPeer._operationHandler -= OperationHandler;
		}
	}

	public void OperationHandler(IDictionary message)
	{
		switch (Convert.ToByte(message["responseType"]))
		{
		case (byte)Big2Enum.Big2OpCode.JoinTableOperation:
			break;
		case (byte)Big2Enum.Big2OpCode.SendMoveOp:
			UnityEngine.Debug.Log("Sendmove response");
			HandleMoveResponse(message);
			break;
		}
	}

	/// <summary>
	/// A true result needs no action, because accepted moves come back as SendMoveEvent; only
	/// rejections are shown to the player.
	/// </summary>
	private void HandleMoveResponse(IDictionary message)
	{
		if ((bool)message["result"])
		{
			return;
		}
		player.ShowToast("Server rejected move", (string)message["reason"]);
		player.RejectedMove(false, "server rejected move " + (string)message["reason"]);
	}

	/// <summary>
	/// Each message is expected to hold an eventType byte plus fields for that type; seat numbers
	/// are absolute and are turned into screen slots.
	/// </summary>
	public void GameplayEventHandler(IDictionary message)
	{
		AlrilioLog.LogDebug("Event data in MultiServerConnector " + message);
		switch (Convert.ToByte(message["eventType"]))
		{
		case EventCode.Join:
		{
			int seat = Convert.ToInt32(message["seat"]);
			// Example: local seat 3 and joining seat 1 give (1 - 3 + 4) % 4 = 2.
			int slot = (seat - player.position + 4) % 4;
			MultiPeerClientInterface.UserInfo userInfo = _multiPeer.userInfos[seat];
			players[slot].SetGamePlayerInfo(userInfo);
			players[slot].position = seat;
			scoreCard.UpdateProfiles();
			ResetScoreCard();
			break;
		}
		case EventCode.Leave:
		{
			UnityEngine.Debug.Log("TODO : Leave Event in multiServerConnector " + message);
			int seat = Convert.ToInt32(message["seat"]);
			scoreCard.deselectAllPregameItems(seat);
			int slot = (seat - player.position + 4) % 4;
			// Between games a leaver only empties the seat (position -1) and resets readiness.
			// During a hand the table cannot go on, so the player is alerted and leaves.
			if (gameOver)
			{
				UnityEngine.Debug.Log("GAME OVER!!!! " + slot + " " + seat);
				next = -1;
				lastWinner = -1;
				firstMove = true;
				player.resetGameState();
				MultiPeerClientInterface.UserInfo userInfo = _multiPeer.userInfos[seat];
				players[slot].SetGamePlayerInfo(userInfo);
				players[slot].position = -1;
				scoreCard.UpdateProfiles();
				ResetScoreCard();
				scoreCard.ShowScoreCard(false);
				for (int i = 0; i < 4; i++)
				{
					players[i].SetMessage(string.Empty);
				}
				_ready = false;
				AlrilioLog.LogDebug("Setting ready to false");
			}
			else
			{
				UnityEngine.Debug.Log("NOT GAME OVER!!!!");
				AlertPanel.Instance().addAlert("Alert.ConnectionError", "Alert.SomeoneGotDisconnectedFromTable", "Alert.OK");
				leaveTable();
				if (_multiPeer)
				{
					UnityEngine.Object.Destroy(_multiPeer.gameObject);
				}
			}
			break;
		}
		case (byte)Big2Enum.Big2CustomEventCodes.NextGameEvent:
		{
			UnityEngine.Debug.Log("Next game event = " + message["seat"].GetType());
			// Seat may arrive as a string or a number, and both are handled; other types fail in
			// Convert.
			int seat;
			if (message["seat"].GetType() == typeof(string))
			{
				seat = int.Parse((string)message["seat"]);
			}
			else
			{
				seat = Convert.ToInt32(message["seat"]);
			}
			UnityEngine.Debug.Log("NEXT GAME EVENT BY " + seat);
			players[(seat - player.position + 4) % 4].SetMessage("READY");
			break;
		}
		case (byte)Big2Enum.Big2CustomEventCodes.HandEvent:
		{
			// Unboxing with (long) needs every element to be a boxed long; any other boxed type
			// throws InvalidCastException.
			List<object> cardList = (List<object>)message["hand"];
			int[] hand = new int[cardList.Count];
			for (int m = 0; m < cardList.Count; m++)
			{
				hand[m] = Convert.ToInt32((long)cardList[m]);
			}
			GotHand(hand);
			break;
		}
		case (byte)Big2Enum.Big2CustomEventCodes.SendMoveEvent:
		{
			int seat;
			if (message["seat"].GetType() == typeof(string))
			{
				seat = int.Parse((string)message["seat"]);
			}
			else
			{
				seat = Convert.ToInt32(message["seat"]);
			}
			List<object> cardList = (List<object>)message["cards"];
			int[] cards = new int[cardList.Count];
			for (int i = 0; i < cardList.Count; i++)
			{
				cards[i] = Convert.ToInt32((long)cardList[i]);
			}
			int remaining;
			if (message["remaining"].GetType() == typeof(string))
			{
				remaining = int.Parse((string)message["remaining"]);
			}
			else
			{
				remaining = Convert.ToInt32(message["remaining"]);
			}
			// Moves from the network carry no achievements and a point multiplier of 1.
			GotMove(seat, cards, remaining, new int[0], 1);
			break;
		}
		case (byte)Big2Enum.Big2CustomEventCodes.ScoreEvent:
		{
			List<object> scoreValues = (List<object>)message["scores"];
			int[] scores = new int[scoreValues.Count];
			for (int j = 0; j < scoreValues.Count; j++)
			{
				scores[j] = Convert.ToInt32((long)scoreValues[j]);
			}
			List<object> cardList = (List<object>)message["cards"];
			int[] winningMove = new int[cardList.Count];
			for (int k = 0; k < cardList.Count; k++)
			{
				winningMove[k] = Convert.ToInt32((long)cardList[k]);
			}
			int[] achievementIds = new int[0];
			// Multipliers and insurances are all 1 here, so GotScore adds each score to the totals
			// unchanged.
			float[] scoreMultiplier = new float[4]
			{
				1f,
				1f,
				1f,
				1f
			};
			float[] scoreInsurances = new float[4]
			{
				1f,
				1f,
				1f,
				1f
			};
			bool didNotDingDai = Convert.ToBoolean(message["didNotDingDai"]);
			GotScore(scores, winningMove, achievementIds, scoreMultiplier, scoreInsurances, 1, didNotDingDai);
			break;
		}
		}
	}

	public override bool isTableFull()
	{
		return _multiPeer.isTableFull();
	}

	public override bool canInvitePeople()
	{
		return false;
	}

	public override void invitePeople()
	{
		if (canInvitePeople())
		{
		}
	}

	/// <summary>
	/// Clears played piles and card counts for all four slots and empties the local hand, which
	/// readies the view for a new deal.
	/// </summary>
	public override void clearTable()
	{
		for (int i = 0; i < 4; i++)
		{
			players[i].SetCardsLeft(-1);
			players[i].SetPlayedCards(null);
			tableCards[i] = null;
		}
		player.ClearHand();
	}

	/// <summary>
	/// Readiness is only set and sent to the peer when all seats are filled; otherwise the score
	/// card is hidden.
	/// </summary>
	public override void nextGame(int[] pregameItems)
	{
		if (isTableFull())
		{
			firstMove = true;
			consecutivePass = 0;
			moveToBeat = null;
			players[0].myCards.Clear();
			for (int i = 0; i < 4; i++)
			{
				tableCards[i] = null;
			}
			_ready = true;
			_multiPeer.NextGame(pregameItems);
			scoreCard.UpdateButtons();
		}
		else
		{
			scoreCard.UpdateButtons();
			scoreCard.ShowScoreCard(false);
		}
	}

	/// <summary>
	/// Resets per-hand state, since a new deal starts a fresh round with 13 cards per seat.
	/// </summary>
	public void GotHand(int[] hand)
	{
		_ready = false;
		firstMove = true;
		consecutivePass = 0;
		moveToBeat = null;
		gameOver = false;
		nextGuyLastCard = false;
		for (int i = 0; i < 4; i++)
		{
			players[i].SetCardsLeft(13);
			tableCards[i] = null;
		}
		// With no previous winner, the holder of card 0 leads. The loop reads the first 13 entries
		// of hand and only ever sets next to the local seat. Otherwise the last winner leads.
		if (lastWinner == -1)
		{
			for (int j = 0; j < 13; j++)
			{
				if (hand[j] == 0)
				{
					next = player.position;
				}
			}
		}
		else
		{
			next = lastWinner;
		}
		player.DealtHand(hand);
		for (int k = 0; k < 4; k++)
		{
			players[k].SetMessage(string.Empty);
		}
	}

	/// <summary>
	/// Checks turn order, the opening rule and Big2Rules.canPlay (nonzero means illegal) against
	/// local state. A passing move goes to the peer, and local state only changes later when the
	/// move comes back through GotMove.
	/// </summary>
	public override void sendMove(int position, int[] cards)
	{
		lock (syncLock)
		{
			bool validMove = true;
			string consoleLog = string.Empty;
			// When next is -1 both the turn check and the opening-card check are skipped, but the
			// rules check below still runs.
			if (next != -1)
			{
				if (next != position)
				{
					UnityEngine.Debug.Log("NOT HIS TURN next " + next + " pos = " + position);
					consoleLog = "Not his turn next " + next + " pos = " + position;
					validMove = false;
				}
				if (lastWinner == -1 && firstMove)
				{
					bool hasThreeOfDiamonds = false;
					for (int i = 0; i < cards.Length; i++)
					{
						if (cards[i] == 0)
						{
							hasThreeOfDiamonds = true;
							break;
						}
					}
					if (!hasThreeOfDiamonds)
					{
						consoleLog = "No 3 of D";
						validMove = false;
					}
				}
			}
			if (Big2Rules.canPlay(cards, moveToBeat) != 0)
			{
				int moveToBeatLength = (moveToBeat == null) ? 0 : moveToBeat.Length;
				validMove = false;
				consoleLog = "Big 2 Rules violation " + cards.Length + " moveTobeat = " + moveToBeatLength + " " + Big2Rules.canPlay(cards, moveToBeat);
				UnityEngine.Debug.Log("Big 2 Rules violation " + cards + " moveToBeat = " + moveToBeat);
				UnityEngine.Debug.Log(" cards count = " + cards.Length + " moveToBeat " + moveToBeatLength);
				for (int j = 0; j < cards.Length; j++)
				{
					UnityEngine.Debug.Log("cards = " + cards[j]);
				}
				for (int k = 0; k < moveToBeatLength; k++)
				{
					UnityEngine.Debug.Log("moveToBeat = " + moveToBeat[k]);
				}
			}
			// Rejections are not reported once the game is over.
			if (!validMove)
			{
				if (!gameOver)
				{
					player.RejectedMove(true, consoleLog);
				}
			}
			else
			{
				_multiPeer.SendMove(cards, position);
			}
		}
	}

	/// <summary>
	/// An empty cards array is a pass. Turn order is fixed clockwise: next is always the seat after
	/// the mover.
	/// </summary>
	private void GotMove(int position, int[] cards, int remaining, int[] achievementIds, int pointMultiplier)
	{
		firstMove = false;
		players[(position - player.position + 4) % 4].SetCardsLeft(remaining);
		tableCards[(position - player.position + 4) % 4] = new List<int>(cards);
		next = (position + 1) % 4;
		// Clears the next seat's old pile so its new play or pass replaces it.
		tableCards[(next + 4 - player.position) % 4] = null;
		if (cards.Length == 0)
		{
			consecutivePass++;
			// Three passes in a row mean everyone else declined, so the table clears and the last
			// player to play leads freely.
			if (consecutivePass == 3)
			{
				for (int i = 0; i < 4; i++)
				{
					tableCards[(i + 4 - player.position) % 4] = null;
				}
				moveToBeat = null;
				consecutivePass = 0;
			}
		}
		else
		{
			consecutivePass = 0;
			moveToBeat = cards;
		}
		for (int j = 0; j < 4; j++)
		{
			players[j].GotMove(position, remaining, cards, achievementIds, pointMultiplier);
		}
		// Zero cards left ends the hand, and that seat leads the next deal via lastWinner in
		// GotHand.
		if (remaining == 1)
		{
			if ((position - player.position + 4) % 4 == 1)
			{
				nextGuyLastCard = true;
			}
		}
		else if (remaining == 0)
		{
			gameOver = true;
			lastWinner = position;
		}
	}

	/// <summary>
	/// Appends a new cumulative row to scoreList, then updates local stats with the raw score of
	/// the local seat.
	/// </summary>
	private void GotScore(int[] scores, int[] winningMove, int[] achievementIds, float[] scoreMultiplier, float[] scoreInsurances, int pointMultiplier, bool didNotDingDai)
	{
		for (int i = 0; i < 4; i++)
		{
			players[i].SendScore(scores, winningMove, achievementIds, scoreMultiplier, scoreInsurances, pointMultiplier, didNotDingDai);
		}
		int[] previousTotals = scoreList[scoreList.Count - 1];
		int[] totals = new int[4];
		for (int j = 0; j < 4; j++)
		{
			// Positive scores are scaled by the multiplier and others by the insurance. Example:
			// previous 10, score -5, insurance 1 gives total 5.
			if (scores[j] > 0)
			{
				totals[j] = previousTotals[j] + (int)(scores[j] * scoreMultiplier[j]);
			}
			else
			{
				totals[j] = previousTotals[j] + (int)(scores[j] * scoreInsurances[j]);
			}
		}
		scoreList.Add(totals);
		scoreCard.Refresh();
		// Any positive score counts as a win and extends the session streak; any other score
		// resets it.
		_totalScore += scores[player.position];
		_playedSince30++;
		if (scores[player.position] > 0)
		{
			_gamesWon++;
			winningStreak++;
			if (winningStreak > _winstreak)
			{
				_winstreak = winningStreak;
			}
		}
		else
		{
			winningStreak = 0;
		}
		PreferenceHelper.UpdateStat(_totalScore, _playedSince30, _gamesWon, _winstreak);
	}

	/// <summary>
	/// Destroys the peer object and sends the score card to a scene that depends on whether the
	/// game was Practice.
	/// </summary>
	public override void leaveTable()
	{
		UnityEngine.Object.Destroy(_multiPeer.gameObject);
		if (_gameType == GameType.Practice)
		{
			scoreCard.TurnScoreCardOff("05OnlineGamePlay3");
		}
		else
		{
			scoreCard.TurnScoreCardOff("02Menu2_02");
		}
	}

	/// <summary>
	/// Reports host when the peer acts as server, otherwise join.
	/// </summary>
	public override ServerConnector.ServerType getServerType()
	{
		if (_multiPeer.isMultiPeerServer)
		{
			return ServerConnector.ServerType.MultiHost;
		}
		return ServerConnector.ServerType.MultiJoin;
	}

	/// <summary>
	/// scoreList must keep at least one row, because GotScore reads the last row as the previous
	/// totals.
	/// </summary>
	private void ResetScoreCard()
	{
		scoreList.Clear();
		int[] zeroRow = new int[4];
		for (int i = 0; i < 4; i++)
		{
			zeroRow[i] = 0;
		}
		scoreList.Add(zeroRow);
		scoreCard.Refresh();
	}

	public void SendChatMessage(string message)
	{
		UnityEngine.Debug.Log("TODO Send chat message");
	}

	/// <summary>
	/// Only a host with free seats is waiting; a joiner never is.
	/// </summary>
	public bool isWaitingForClient()
	{
		return _multiPeer.isMultiPeerServer && !isTableFull();
	}

	public override bool ReadyWaitingForOthers()
	{
		return _ready;
	}

	public void StopInvitingAndFillWithBots()
	{
		_multiPeer.FillTableWithBots();
	}

	/// <summary>
	/// Practice counts as single player here even though SaveGame accepts only SinglePlayer.
	/// </summary>
	public bool isSinglePlayer()
	{
		return _gameType == GameType.SinglePlayer || _gameType == GameType.Practice;
	}

	public void SaveGame()
	{
		if (_gameType == GameType.SinglePlayer)
		{
			_multiPeer.saveGame();
		}
		else
		{
			UnityEngine.Debug.LogError("We shouldn't be calling save game on multiplayer game");
		}
	}

	/// <summary>
	/// Rebuilds the table from saved state. Scores become the only scoreList row, and played piles
	/// are rebuilt per absolute seat before being shown in slot order.
	/// </summary>
	private void LoadGame(string tableName, int position, int[] scores, int round, bool inGame, int lastWinner, int[] hand, int turn, int[] cardsLeft, int consecutivePass, int[] moveToBeat)
	{
		UnityEngine.Debug.Log("Loading Remote Game State");
		this.tableName = tableName;
		scoreList.Clear();
		scoreList.Add(scores);
		scoreCard.Refresh();
		gameOver = !inGame;
		this.lastWinner = lastWinner;
		next = turn;
		this.moveToBeat = moveToBeat;
		// Seats before turn that passed get empty piles, and the seat before them gets moveToBeat.
		// Example: turn 2 with one pass gives seat 1 an empty pile and seat 0 the cards to beat.
		List<int>[] playedPiles = new List<int>[4];
		for (int i = 0; i < consecutivePass; i++)
		{
			playedPiles[(turn - i - 1 + 4) % 4] = new List<int>();
		}
		if (moveToBeat != null)
		{
			playedPiles[(turn - 1 - consecutivePass + 4) % 4] = new List<int>(moveToBeat);
		}
		else
		{
			playedPiles[(turn - consecutivePass + 4) % 4] = new List<int>();
		}
		// A full 52 cards still in hands means nobody has played, so the opening-card rule
		// applies.
		int totalCards = cardsLeft[0] + cardsLeft[1] + cardsLeft[2] + cardsLeft[3];
		if (totalCards == 52)
		{
			firstMove = true;
		}
		else
		{
			firstMove = false;
		}
		player.setConnector(this);
		player.GotTable(tableName, position);
		int[] playedCards;
		for (int j = 0; j < 4; j++)
		{
			playedCards = ((playedPiles[j] == null) ? null : playedPiles[j].ToArray());
			if (j == position)
			{
				player.setCurrentGameState(position, next, cardsLeft, moveToBeat, consecutivePass, hand, lastWinner, playedCards);
			}
			// Seat j is drawn in slot (j - position + 4) % 4, so the saved seat data reaches the
			// matching on-screen player.
			players[(j - position + 4) % 4].SetScoreAndRound(scores[j], round, 0);
			players[(j - position + 4) % 4].SetCardsLeft(cardsLeft[j]);
			if (playedCards != null)
			{
				for (int k = 0; k < playedCards.Length; k++)
				{
					UnityEngine.Debug.Log("card = " + playedCards[k]);
				}
			}
			players[(j - position + 4) % 4].SetPlayedCards(playedCards);
		}
		scoreCard.UpdateProfiles();
	}
}
