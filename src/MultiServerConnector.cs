using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiServerConnector : ServerConnector
{
	public enum GameType : byte
	{
		SinglePlayer,
		Practice,
		MultiPlayer
	}

	public GameType _gameType = GameType.MultiPlayer;

	private MultiPeerClientInterface _multiPeer;

	public UserGamePlayer player;

	public int next = -1;

	public int lastWinner = -1;

	public int[] moveToBeat;

	public int consecutivePass;

	public bool firstMove = true;

	private bool nextGuyLastCard;

	public ScoreCardScript scoreCard;

	public bool _ready;

	public static bool _loadGame = true;

	private TopBarScript _topBarScript;

	private int _totalScore;

	private int _gamesWon;

	private int _playedSince30;

	private int _winstreak;

	private int winningStreak;

	private readonly object syncLock = new object();

	private void Start()
	{
		_totalScore = PreferenceHelper.GetLocalScore();
		_gamesWon = PreferenceHelper.GetLocalWin();
		_playedSince30 = PreferenceHelper.GetLocalPlayed();
		_winstreak = PreferenceHelper.GetLocalStreak();
		winningStreak = 0;
		GameObject gameObject = GameObject.Find("1TopBar");
		if ((bool)gameObject)
		{
			_topBarScript = gameObject.GetComponent<TopBarScript>();
			_topBarScript.HidePoints();
		}
		scoreList = new List<int[]>();
		scoreList.Add(new int[4]);
		GameObject gameObject2 = GameObject.Find("11MultiClient");
		GameObject gameObject3 = GameObject.Find("13LocalMultiClient");
		if (_gameType == GameType.Practice)
		{
			gameObject3.SetActive(true);
			_multiPeer = gameObject3.GetComponent<LocalMultiPeerClient>();
			_multiPeer.becomeAServer();
			_multiPeer.FillTableWithBots();
		}
		else if ((bool)gameObject2)
		{
			_gameType = GameType.MultiPlayer;
			_multiPeer = gameObject2.GetComponent<MultiPeerClientInterface>();
			if ((bool)gameObject3)
			{
				gameObject3.SetActive(false);
				UnityEngine.Object.Destroy(gameObject3);
			}
		}
		else
		{
			_gameType = GameType.SinglePlayer;
			gameObject3.SetActive(true);
			_multiPeer = gameObject3.GetComponent<LocalMultiPeerClient>();
			_multiPeer.becomeAServer();
			_multiPeer.FillTableWithBots();
		}
		_multiPeer._eventHandler += GameplayEventHandler;
		_multiPeer._operationHandler += OperationHandler;
		player.position = _multiPeer._tablePosition;
		for (int i = 0; i < 4; i++)
		{
			// Seats are stored relative to the local player: slot i holds absolute seat
			// (player.position + i) % 4, so slot 0 is always the local player. With
			// player.position 2, slot 1 is seat 3 and slot 2 is seat 0.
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
		// Starts in the between-rounds state until a hand is dealt, so early leave events take the
		// seat-vacating path.
		gameOver = true;
		player.setConnector(this);
		player.GotTable("Multipeer Table", _multiPeer._tablePosition);
		tableName = "Multipeer Table";
		tableCards = new List<int>[4];
		for (int j = 0; j < 4; j++)
		{
			tableCards[j] = null;
		}
		// Only single-player games resume from a save, and only when _loadGame is set.
		if (_gameType != GameType.SinglePlayer || !_loadGame)
		{
			return;
		}
		GameState state = _multiPeer.loadGame();
		// With no save, an extra zero score row is appended after the one made by ResetScoreCard.
		if (state == null)
		{
			next = -1;
			lastWinner = -1;
			moveToBeat = null;
			scoreList.Add(new int[4]);
			scoreCard.Refresh();
			return;
		}
		int[] array = new int[4];
		for (int k = 0; k < 4; k++)
		{
			array[k] = state.hands[k].Count;
		}
		next = state.turn;
		lastWinner = state.lastWinner;
		moveToBeat = null;
		consecutivePass = 0;
		// Walks back from the player to move, counting empty table piles as passes until the most
		// recent non-empty pile, which becomes the move to beat. If all three previous seats are
		// empty, moveToBeat stays null and consecutivePass ends at 3.
		for (int num = 1; num < 4; num++)
		{
			if (state.tableCards[(next - num + 4) % 4] != null && state.tableCards[(next - num + 4) % 4].Count != 0)
			{
				moveToBeat = state.tableCards[(next - num + 4) % 4].ToArray();
				break;
			}
			consecutivePass++;
		}
		LoadGame("Multipeer Table", _multiPeer._tablePosition, state.scores, state.round, state.inGame, state.lastWinner, state.hands[0].ToArray(), state.turn, array, consecutivePass, moveToBeat);
		_multiPeer.savedGameLoaded(state);
	}

	private void OnDestroy()
	{
		if ((bool)_topBarScript)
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
		case 113:
			break;
		case 107:
			UnityEngine.Debug.Log("Sendmove response");
			HandleMoveResponse(message);
			break;
		}
	}

	private void HandleMoveResponse(IDictionary message)
	{
		// An accepted move needs no action here, because the resulting move event updates the
		// table.
		if ((bool)message["result"])
		{
			return;
		}
		player.ShowToast("Server rejected move", (string)message["reason"]);
		player.RejectedMove(false, "server rejected move " + (string)message["reason"]);
	}

	public void GameplayEventHandler(IDictionary message)
	{
		AlrilioLog.LogDebug("Event data in MultiServerConnector " + message);
		switch (Convert.ToByte(message["eventType"]))
		{
		// Someone joined: map the absolute seat to the local slot and refresh that slot's profile.
		case 255:
		{
			int num11 = Convert.ToInt32(message["seat"]);
			int num12 = (num11 - player.position + 4) % 4;
			MultiPeerClientInterface.UserInfo userInfo = _multiPeer.userInfos[num11];
			players[num12].SetGamePlayerInfo(userInfo);
			players[num12].position = num11;
			scoreCard.UpdateProfiles();
			ResetScoreCard();
			break;
		}
		case 254:
		{
			UnityEngine.Debug.Log("TODO : Leave Event in multiServerConnector " + message);
			int num = Convert.ToInt32(message["seat"]);
			scoreCard.deselectAllPregameItems(num);
			int num2 = (num - player.position + 4) % 4;
			// A leave between rounds only vacates the seat. A leave during a round cannot be
			// recovered, so the table is closed.
			if (gameOver)
			{
				UnityEngine.Debug.Log("GAME OVER!!!! " + num2 + " " + num);
				next = -1;
				lastWinner = -1;
				firstMove = true;
				player.resetGameState();
				MultiPeerClientInterface.UserInfo userInfo2 = _multiPeer.userInfos[num];
				players[num2].SetGamePlayerInfo(userInfo2);
				players[num2].position = -1;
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
				if ((bool)_multiPeer)
				{
					UnityEngine.Object.Destroy(_multiPeer.gameObject);
				}
			}
			break;
		}
		case 106:
		{
			UnityEngine.Debug.Log("Next game event = " + message["seat"].GetType());
			int num9;
			// Seat and remaining may arrive as a string or a number depending on the peer, so both
			// forms are parsed.
			if (message["seat"].GetType() == typeof(string))
			{
				num9 = int.Parse((string)message["seat"]);
			}
			else
			{
				num9 = Convert.ToInt32(message["seat"]);
			}
			UnityEngine.Debug.Log("NEXT GAME EVENT BY " + num9);
			players[(num9 - player.position + 4) % 4].SetMessage("READY");
			break;
		}
		case 108:
		{
			List<object> list3 = (List<object>)message["hand"];
			int[] array3 = new int[list3.Count];
			for (int m = 0; m < list3.Count; m++)
			{
				// List elements are unboxed as long, so each must be a boxed long or the cast
				// throws.
				array3[m] = Convert.ToInt32((long)list3[m]);
			}
			GotHand(array3);
			break;
		}
		case 107:
		{
			int num3;
			if (message["seat"].GetType() == typeof(string))
			{
				num3 = int.Parse((string)message["seat"]);
			}
			else
			{
				num3 = Convert.ToInt32(message["seat"]);
			}
			List<object> list = (List<object>)message["cards"];
			int[] array = new int[list.Count];
			for (int i2 = 0; i2 < list.Count; i2++)
			{
				array[i2] = Convert.ToInt32((long)list[i2]);
			}
			int num5;
			if (message["remaining"].GetType() == typeof(string))
			{
				num5 = int.Parse((string)message["remaining"]);
			}
			else
			{
				num5 = Convert.ToInt32(message["remaining"]);
			}
			GotMove(num3, array, num5, new int[0], 1);
			break;
		}
		case 109:
		{
			List<object> list2 = (List<object>)message["scores"];
			int[] scores = new int[list2.Count];
			for (int j = 0; j < list2.Count; j++)
			{
				scores[j] = Convert.ToInt32((long)list2[j]);
			}
			List<object> list4 = (List<object>)message["cards"];
			int[] winningMove = new int[list4.Count];
			for (int k = 0; k < list4.Count; k++)
			{
				winningMove[k] = Convert.ToInt32((long)list4[k]);
			}
			int[] achievementIds = new int[0];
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

	public override void nextGame(int[] pregameItems)
	{
		// A new round starts only with all four seats filled. Otherwise the score card is just
		// hidden.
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
		// On the first deal (no previous winner) the turn goes to the local player only if the
		// hand holds card 0, the card the opening move must include. Later deals start with the
		// last winner. The loop assumes a 13-card hand.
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

	public override void sendMove(int position, int[] cards)
	{
		// Turn and rule checks read shared state, so they run under the lock to keep them
		// consistent with each other.
		lock (syncLock)
		{
			bool flag = true;
			string consoleLog = string.Empty;
			if (next != -1)
			{
				if (next != position)
				{
					UnityEngine.Debug.Log("NOT HIS TURN next " + next + " pos = " + position);
					consoleLog = "Not his turn next " + next + " pos = " + position;
					flag = false;
				}
				// The opening move of a game with no previous winner must include card 0.
				if (lastWinner == -1 && firstMove)
				{
					bool flag2 = false;
					for (int i = 0; i < cards.Length; i++)
					{
						if (cards[i] == 0)
						{
							flag2 = true;
							break;
						}
					}
					if (!flag2)
					{
						consoleLog = "No 3 of D";
						flag = false;
					}
				}
			}
			// Rules are checked even when next is -1, so a move can be rejected before any turn is
			// known.
			if (Big2Rules.canPlay(cards, moveToBeat) != 0)
			{
				int moveToBeatLength = (moveToBeat == null) ? 0 : moveToBeat.Length;
				flag = false;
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
			// Rejections are reported only while a round is running, so late moves after the round
			// ends are dropped without notice.
			if (!flag)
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

	private void GotMove(int position, int[] cards, int remaining, int[] achievementIds, int pointMultiplier)
	{
		firstMove = false;
		players[(position - player.position + 4) % 4].SetCardsLeft(remaining);
		tableCards[(position - player.position + 4) % 4] = new List<int>(cards);
		// The seat after the mover takes the next turn, and that seat's old pile is cleared so its
		// previous play is no longer shown.
		next = (position + 1) % 4;
		tableCards[(next + 4 - player.position) % 4] = null;
		if (cards.Length == 0)
		{
			consecutivePass++;
			// Three passes in a row mean every other seat declined to beat the last play, so the
			// table is cleared and the next player may lead anything.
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
		// remaining == 1 sets nextGuyLastCard only when the mover sits directly after the local
		// player in relative order.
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

	private void GotScore(int[] scores, int[] winningMove, int[] achievementIds, float[] scoreMultiplier, float[] scoreInsurances, int pointMultiplier, bool didNotDingDai)
	{
		for (int i = 0; i < 4; i++)
		{
			players[i].SendScore(scores, winningMove, achievementIds, scoreMultiplier, scoreInsurances, pointMultiplier, didNotDingDai);
		}
		// Each round appends a new running total built from the previous row. Positive scores are
		// scaled by the multiplier and others by the insurance factor. Both are 1 here, so a row
		// of {0,5,-2,3} plus scores {10,-4,-3,-3} gives {10,1,-5,0}.
		int[] array = scoreList[scoreList.Count - 1];
		int[] array2 = new int[4];
		for (int j = 0; j < 4; j++)
		{
			if (scores[j] > 0)
			{
				array2[j] = array[j] + (int)((float)scores[j] * scoreMultiplier[j]);
			}
			else
			{
				array2[j] = array[j] + (int)((float)scores[j] * scoreInsurances[j]);
			}
		}
		scoreList.Add(array2);
		scoreCard.Refresh();
		// Lifetime stats use the raw score for the local seat. A win is any positive score, and
		// the best streak only ever grows.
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

	public override ServerConnector.ServerType getServerType()
	{
		if (_multiPeer.isMultiPeerServer)
		{
			return ServerConnector.ServerType.MultiHost;
		}
		return ServerConnector.ServerType.MultiJoin;
	}

	private void ResetScoreCard()
	{
		// Resets to one zero row so GotScore always has a previous row to add to.
		scoreList.Clear();
		int[] item = new int[4];
		for (int i = 0; i < 4; i++)
		{
			item[i] = 0;
		}
		scoreList.Add(item);
		scoreCard.Refresh();
	}

	public void SendChatMessage(string message)
	{
		UnityEngine.Debug.Log("TODO Send chat message");
	}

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
		List<int>[] array = new List<int>[4];
		// Rebuilds the piles shown on the table: the consecutivePass seats just before turn get
		// empty piles (passes), and the seat before those gets the move to beat. With turn 0 and
		// two passes, seats 3 and 2 are empty and seat 1 holds moveToBeat.
		for (int i = 0; i < consecutivePass; i++)
		{
			array[(turn - i - 1 + 4) % 4] = new List<int>();
		}
		if (moveToBeat != null)
		{
			array[(turn - 1 - consecutivePass + 4) % 4] = new List<int>(moveToBeat);
		}
		else
		{
			array[(turn - consecutivePass + 4) % 4] = new List<int>();
		}
		// A total of 52 cards left means no cards have been played yet, so the opening-card rule
		// still applies.
		int num = cardsLeft[0] + cardsLeft[1] + cardsLeft[2] + cardsLeft[3];
		if (num == 52)
		{
			firstMove = true;
		}
		else
		{
			firstMove = false;
		}
		player.setConnector(this);
		player.GotTable(tableName, position);
		int[] array2;
		for (int j = 0; j < 4; j++)
		{
			// Seats with no rebuilt pile pass null, which clears that player's played cards.
			array2 = ((array[j] == null) ? null : array[j].ToArray());
			if (j == position)
			{
				player.setCurrentGameState(position, next, cardsLeft, moveToBeat, consecutivePass, hand, lastWinner, array2);
			}
			players[(j - position + 4) % 4].SetScoreAndRound(scores[j], round, 0);
			players[(j - position + 4) % 4].SetCardsLeft(cardsLeft[j]);
			if (array2 != null)
			{
				for (int k = 0; k < array2.Length; k++)
				{
					UnityEngine.Debug.Log("card = " + array2[k]);
				}
			}
			players[(j - position + 4) % 4].SetPlayedCards(array2);
		}
		scoreCard.UpdateProfiles();
	}
}
