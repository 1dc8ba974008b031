/*
 * Runs a four-seat card game server inside the host's Unity scene: it seats the host, remote
 * clients and bots, deals hands, checks moves and keeps running scores. Client messages arrive as
 * JSON through GotMessageFromClient, which handles ready, ping and move events. Moves pass through
 * ProcessMoveEvent and then ProcessAcceptedMove, which update the shared turn, hand and table
 * fields and publish events. Every outgoing message is JSON sent through _multiPeer, either to a
 * remote connection or straight to the local client when the target is the host's own peer id,
 * while bots are driven by direct calls on botPlayers. In single-player mode the state is saved to
 * PlayerPrefs on disable and restored with LoadSavedGame followed by savedGameLoaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ExitGames.Client.Photon.LoadBalancing;
using MiniJSON;
using UnityEngine;

public class LocalServer : MonoBehaviour
{
	/// <summary>
	/// One seat occupant. A peerId equal to the local peer id means messages are delivered locally,
	/// the host/connection/channel ids address a remote client, and lastReceived is refreshed by
	/// pings for the timeout in CheckClientDisconnect.
	/// </summary>
	public class ServerUser
	{
		public string peerId;

		public string displayName;

		public bool isBot;

		public int hostId;

		public int connectionId;

		public int channelId;

		public DateTime lastReceived;

		public ServerUser(string peerId, string displayName, bool isBot, int hostId, int connectionId, int channelId, DateTime lastReceived)
		{
			this.peerId = peerId;
			this.displayName = displayName;
			this.isBot = isBot;
			this.hostId = hostId;
			this.connectionId = connectionId;
			this.channelId = channelId;
			this.lastReceived = lastReceived;
		}
	}

	/// <summary>
	/// Limits the saved-game deserializer to GameState and the int list and array types it holds;
	/// any other type name in the stream throws SerializationException, so DeserializeGameState
	/// fails rather than building that object.
	/// </summary>
	private sealed class GameStateBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == typeof(GameState) || type == typeof(List<int>) || type == typeof(List<int>[]) || type == typeof(int[]))
			{
				return type;
			}
			throw new SerializationException("Unexpected type in saved game: " + typeName);
		}
	}

	private MultiPeerClientInterface _multiPeer;

	private bool _isSinglePlayer;

	/// <summary>
	/// True from a deal until the hand is won; while true, IsTableOpen returns false so nobody can
	/// join.
	/// </summary>
	private bool _midGame;

	/// <summary>
	/// Indexed by seat 0-3, with null for an empty seat; Start puts the host in seat 0.
	/// </summary>
	private ServerUser[] _seatChart = new ServerUser[4];

	/// <summary>
	/// Set per seat by NextGameEvent and cleared for all seats when a deal starts.
	/// </summary>
	private bool[] _readyChart = new bool[4];

	private DeckOfCards deck = new DeckOfCards();

	/// <summary>
	/// Each hand is sorted after dealing, so FindMove treats index 0 as the lowest card and the
	/// last index as the highest.
	/// </summary>
	private List<int>[] _currentHands = new List<int>[4]
	{
		new List<int>(),
		new List<int>(),
		new List<int>(),
		new List<int>()
	};

	private int _round = 1;

	/// <summary>
	/// Last non-pass play in the hand; null means the next player may lead anything, as after a
	/// deal or three passes in a row.
	/// </summary>
	public int[] _moveToBeat;

	/// <summary>
	/// Passes since the last real play; reaching 3 clears _moveToBeat and resets this to 0.
	/// </summary>
	private int _consecutivePass;

	/// <summary>
	/// Recomputed on every accepted non-final move while the next seat holds one card; if still
	/// true when a hand is won, the special score split in ProcessAcceptedMove applies.
	/// </summary>
	private bool _didNotDingDai;

	private int _winningStreak;

	private List<int[]> _scoreList = new List<int[]>();

	private bool _gameOver = true;

	/// <summary>
	/// Seat whose turn it is; -1 until a deal or a load sets it.
	/// </summary>
	public int _next = -1;

	/// <summary>
	/// Winner of the previous hand, -1 before any; that seat leads the next deal.
	/// </summary>
	public int _lastWinner = -1;

	public bool _firstMove = true;

	private float _defaultReadyTime = 60000f;

	/// <summary>
	/// Time given to a bot that leads a fresh deal.
	/// </summary>
	private float _defaultFirstMoveTime = 30000f;

	/// <summary>
	/// Time given to a bot whose turn comes after an accepted move.
	/// </summary>
	private float _defaultMoveTime = 15000f;

	/// <summary>
	/// Last cards each seat played in the current hand: an empty list is a pass and null means no
	/// play yet. LoadSavedGame rebuilds _moveToBeat from these.
	/// </summary>
	private List<int>[] tableCards = new List<int>[4];

	/// <summary>
	/// Indexed by seat; only entries for seats held by bots are called.
	/// </summary>
	public BotGamePlayer[] botPlayers = new BotGamePlayer[4];

	private void OnDisable()
	{
		// Autosave happens only in single-player mode and only when both the connector's load flag
		// and the autosave preference are on.
		if (_isSinglePlayer && MultiServerConnector._loadGame && PreferenceHelper.GetAutoSave())
		{
			SaveGameState();
		}
	}

	/// <summary>
	/// Seats a new client in seat 2 first, then 1, then 3. A full table or a running hand gets a
	/// refusal. Otherwise the joiner receives its seat with every seat's name and connection flag,
	/// and everyone, the host included, gets a Join event.
	/// </summary>
	public void networkPlayerConnected(int hostId, int connectionId, int channelId)
	{
		Debug.Log("Local Server networkPlayerConnected: " + connectionId);
		Debug.Log("Someone just connected to this server");
		int seat = -1;
		// The peer id is the connection id as text, so the send helpers treat this user as remote.
		ServerUser serverUser = new ServerUser(connectionId + string.Empty, "Player", false, hostId, connectionId, channelId, DateTime.UtcNow);
		if (IsTableOpen())
		{
			if (_seatChart[0] == null)
			{
				Debug.LogError("This should never happen, i should always have the host");
			}
			else if (_seatChart[2] == null)
			{
				_seatChart[2] = serverUser;
				seat = 2;
			}
			else if (_seatChart[1] == null)
			{
				_seatChart[1] = serverUser;
				seat = 1;
			}
			else if (_seatChart[3] == null)
			{
				_seatChart[3] = serverUser;
				seat = 3;
			}
			else
			{
				Hashtable refusal = new Hashtable();
				refusal.Add("responseType", (byte)Big2Enum.Big2OpCode.JoinTableOperation);
				refusal.Add("result", false);
				refusal.Add("reason", "The table is full");
				SendOperationToServerUser(serverUser, Json.Serialize(refusal));
				return;
			}
		}
		else
		{
			// IsTableOpen is also false mid-game, so a join during a hand gets this same "table is
			// full" refusal.
			Hashtable refusal = new Hashtable();
			refusal.Add("responseType", (byte)Big2Enum.Big2OpCode.JoinTableOperation);
			refusal.Add("result", false);
			refusal.Add("reason", "The table is full");
			SendOperationToServerUser(serverUser, Json.Serialize(refusal));
			return;
		}
		Hashtable response = new Hashtable();
		response.Add("responseType", (byte)Big2Enum.Big2OpCode.JoinTableOperation);
		response.Add("result", true);
		response.Add("seat", seat);
		response.Add("serverId", string.Empty);
		bool[] connected = new bool[4];
		string[] names = new string[4];
		for (int i = 0; i < 4; i++)
		{
			if (_seatChart[i] == null)
			{
				connected[i] = false;
				names[i] = string.Empty;
				continue;
			}
			connected[i] = true;
			names[i] = _seatChart[i].displayName;
		}
		response.Add("connected", connected);
		response.Add("names", names);
		SendOperationToServerUser(serverUser, Json.Serialize(response));
		Hashtable joinEvent = new Hashtable();
		joinEvent.Add("eventType", EventCode.Join);
		joinEvent.Add("seat", seat);
		joinEvent.Add("peerId", serverUser.displayName);
		joinEvent.Add("isBot", false);
		joinEvent.Add("serverId", string.Empty);
		SendEventToAllServerUser(Json.Serialize(joinEvent));
	}

	/// <summary>
	/// Frees the first seat whose connection id matches and broadcasts Leave with that seat; an
	/// unknown id changes nothing.
	/// </summary>
	public void networkPlayerDisconnected(int connectionId)
	{
		Debug.Log("Local Server  peerDidChangeStateToNotConnectedEvent: " + connectionId);
		Hashtable leaveEvent = new Hashtable();
		leaveEvent.Add("eventType", EventCode.Leave);
		for (int i = 0; i < 4; i++)
		{
			if (_seatChart[i] != null && _seatChart[i].connectionId == connectionId)
			{
				_seatChart[i] = null;
				leaveEvent.Add("seat", i);
				SendEventToAllServerUser(Json.Serialize(leaveEvent));
				break;
			}
		}
	}

	/// <summary>
	/// Does nothing mid-game or when the table is full; otherwise each empty seat gets a bot named
	/// from its seat, e.g. seat 3 becomes "Bot3", and a Join event for it.
	/// </summary>
	public void FillTableWithBots()
	{
		if (!IsTableOpen())
		{
			return;
		}
		for (int i = 0; i < 4; i++)
		{
			if (_seatChart[i] == null)
			{
				string botName = "Bot" + i;
				ServerUser serverUser = new ServerUser(botName, botName, true, 0, 0, 0, DateTime.UtcNow);
				_seatChart[i] = serverUser;
				Hashtable joinEvent = new Hashtable();
				joinEvent.Add("eventType", EventCode.Join);
				joinEvent.Add("seat", i);
				joinEvent.Add("peerId", botName);
				joinEvent.Add("isBot", true);
				joinEvent.Add("serverId", LocalMultiPlayer.getLocalPeerId());
				SendEventToAllServerUser(Json.Serialize(joinEvent));
			}
		}
	}

	/// <summary>
	/// If the "11MultiClient" object exists the game is networked, otherwise the
	/// "13LocalMultiClient" object is used and the game is single-player. The host is then put in
	/// seat 0 under the local peer id, which the send helpers compare against to deliver locally.
	/// </summary>
	private void Start()
	{
		GameObject multiClient = GameObject.Find("11MultiClient");
		if (multiClient)
		{
			_multiPeer = multiClient.GetComponent<MultiPeerClientInterface>();
			_multiPeer._localServer = this;
			_isSinglePlayer = false;
		}
		else
		{
			GameObject localMultiClient = GameObject.Find("13LocalMultiClient");
			_multiPeer = localMultiClient.GetComponent<LocalMultiPeerClient>();
			_multiPeer._localServer = this;
			_isSinglePlayer = true;
		}
		for (int i = 0; i < 4; i++)
		{
			_currentHands[i] = new List<int>();
		}
		ServerUser serverUser = new ServerUser(LocalMultiPlayer.getLocalPeerId(), LocalMultiPlayer.getLocalPeerName(), false, 0, 0, 0, DateTime.UtcNow);
		_seatChart[0] = serverUser;
	}

	private void Awake()
	{
		GameObject multiClient = GameObject.Find("11MultiClient");
		if (multiClient)
		{
			_multiPeer = multiClient.GetComponent<MultiPeerClientInterface>();
		}
	}

	public void BroadcastPing()
	{
		Hashtable pingEvent = new Hashtable();
		pingEvent.Add("eventType", (byte)Big2Enum.Big2ServerEventCodes.PingEvent);
		SendEventToAllServerUser(Json.Serialize(pingEvent));
	}

	/// <summary>
	/// Seat 0 is skipped because the host is local. Any human seat whose last ping is more than 30
	/// seconds old is removed, e.g. a ping received 31 seconds before this check gets that seat
	/// freed and a Leave broadcast.
	/// </summary>
	public void CheckClientDisconnect()
	{
		Debug.Log("check client disconnect");
		for (int i = 1; i < 4; i++)
		{
			if (_seatChart[i] != null && !_seatChart[i].isBot)
			{
				Debug.Log("last received " + DateTime.UtcNow + " " + _seatChart[i].lastReceived);
				if ((DateTime.UtcNow - _seatChart[i].lastReceived).TotalSeconds > 30.0)
				{
					Debug.Log("kick out");
					networkPlayerDisconnected(_seatChart[i].connectionId);
					Debug.Log("Some client got disconnected!!!");
				}
			}
		}
	}

	public void SendEventToServerUser(ServerUser su, string message)
	{
		if (!su.peerId.Equals(LocalMultiPlayer.getLocalPeerId()))
		{
			_multiPeer.SendMessageToClient(su.hostId, su.connectionId, su.channelId, "GotMultiEvent", message);
		}
		else
		{
			_multiPeer.GotMultiEvent(message);
		}
	}

	/// <summary>
	/// Sends to every remote human seat and then always delivers once to the local client, so the
	/// host sees each broadcast even though its own seat is skipped in the loop.
	/// </summary>
	public void SendEventToAllServerUser(string message)
	{
		foreach (ServerUser serverUser in _seatChart)
		{
			if (serverUser != null && !serverUser.isBot && !serverUser.peerId.Equals(LocalMultiPlayer.getLocalPeerId()))
			{
				_multiPeer.SendMessageToClient(serverUser.hostId, serverUser.connectionId, serverUser.channelId, "GotMultiEvent", message);
			}
		}
		_multiPeer.GotMultiEvent(message);
	}

	public void SendOperationToServerUser(ServerUser su, string message)
	{
		if (!su.peerId.Equals(LocalMultiPlayer.getLocalPeerId()))
		{
			_multiPeer.SendMessageToClient(su.hostId, su.connectionId, su.channelId, "GotOperationResponse", message);
		}
		else
		{
			_multiPeer.GotOperationResponse(message);
		}
	}

	/// <summary>
	/// False during a hand even when seats are empty; otherwise true while any seat is null.
	/// </summary>
	public bool IsTableOpen()
	{
		if (_midGame)
		{
			return false;
		}
		for (int i = 0; i < 4; i++)
		{
			if (_seatChart[i] == null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts bots as well as humans.
	/// </summary>
	public int PlayerCount()
	{
		int count = 0;
		for (int i = 0; i < 4; i++)
		{
			if (_seatChart[i] != null)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Runs its checks in order: turn, card 0 on the first lead before any hand is won,
	/// Big2Rules.canPlay against _moveToBeat, then that every card is in the mover's hand. Each
	/// later failure overwrites reason, so the last failed check is the one reported. An empty
	/// cards array is a pass.
	/// </summary>
	private void ProcessMoveEvent(int position, int[] cards)
	{
		bool validMove = true;
		string reason = string.Empty;
		if (_next != position)
		{
			Debug.Log("NOT HIS TURN next " + _next + " pos = " + position);
			reason = "Not his turn next " + _next + " pos = " + position;
			validMove = false;
		}
		// Only before anyone has won a hand, and only on the hand's first play, must the play
		// include card 0, the card the deal uses to choose the first leader.
		if (_lastWinner == -1 && _firstMove)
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
				reason = "No 3 of D";
				validMove = false;
			}
		}
		if (Big2Rules.canPlay(cards, _moveToBeat) != Big2Rules.Big2ErrorCode.NoError)
		{
			validMove = false;
			reason = "Big 2 Rules violation " + HelperScript.ArrayToString(cards) + " moveTobeat = " + HelperScript.ArrayToString(_moveToBeat);
			for (int j = 0; j < cards.Length; j++)
			{
				Debug.Log("Big 2 Rules violation " + cards[j]);
			}
			if (_moveToBeat != null)
			{
				for (int k = 0; k < _moveToBeat.Length; k++)
				{
					Debug.Log(" moveToBeat = " + _moveToBeat[k]);
				}
			}
		}
		foreach (int card in cards)
		{
			if (!_currentHands[position].Contains(card))
			{
				validMove = false;
				reason = "The currenthand does not have this card!!! " + card;
			}
		}
		// Zero means this play empties the hand and wins it; the value is used only if the move is
		// accepted.
		int remaining = _currentHands[position].Count - cards.Length;
		// When the next seat holds one card, the flag is set by a single lower than
		// HelperScript.GetSmallestOfHighestCards of the mover's hand, or by a pass over a single
		// while the mover holds a bigger card (GetBigCard). A pass with nothing to beat is
		// rejected.
		if (validMove && remaining != 0)
		{
			_didNotDingDai = false;
			if (_currentHands[(position + 1) % 4].Count == 1)
			{
				if (cards.Length == 1)
				{
					if (_moveToBeat == null || _moveToBeat.Length == 1)
					{
						if (cards[0] < HelperScript.GetSmallestOfHighestCards(_currentHands[position]))
						{
							_didNotDingDai = true;
						}
					}
				}
				else if (cards.Length == 0)
				{
					if (_moveToBeat == null || _moveToBeat.Length == 0)
					{
						validMove = false;
						reason = "You must play something";
					}
					else if (_moveToBeat.Length == 1 && HelperScript.GetBigCard(_currentHands[position]) > _moveToBeat[0])
					{
						_didNotDingDai = true;
					}
				}
			}
		}
		// A rejection goes only to the mover and only while a hand is running; after the hand is
		// over it is dropped without a reply.
		if (!validMove)
		{
			if (!_gameOver)
			{
				ServerUser su = _seatChart[position];
				Hashtable response = new Hashtable();
				response.Add("responseType", (byte)Big2Enum.Big2OpCode.SendMoveOp);
				response.Add("result", false);
				response.Add("seat", position);
				response.Add("reason", reason);
				SendOperationToServerUser(su, Json.Serialize(response));
			}
		}
		else
		{
			ProcessAcceptedMove(cards, position, remaining);
		}
	}

	/// <summary>
	/// Moves the turn to the next seat mod 4, counts passes, removes the played cards from the hand
	/// and records them in tableCards. If cards remain, the move is published and a bot next in
	/// turn starts its timer; seat 0 is never started here. An emptied hand ends it with scoring.
	/// </summary>
	private void ProcessAcceptedMove(int[] cards, int position, int remaining)
	{
		try
		{
			AlrilioLog.LogDebug("ProcessAcceptedMove! " + position);
			_firstMove = false;
			_next = (position + 1) % 4;
			if (cards.Length == 0)
			{
				_consecutivePass++;
				if (_consecutivePass == 3)
				{
					_moveToBeat = null;
					_consecutivePass = 0;
				}
			}
			else
			{
				_consecutivePass = 0;
				_moveToBeat = cards;
			}
			List<int> playedCards = new List<int>(cards);
			for (int i = 0; i < cards.Length; i++)
			{
				_currentHands[position].Remove(cards[i]);
			}
			tableCards[position] = playedCards;
			if (remaining > 0)
			{
				PublishMoveEvent(position, cards, remaining, false);
				if (_next != 0)
				{
					ServerUser serverUser = _seatChart[_next];
					if (serverUser.isBot)
					{
						botPlayers[_next].StartSendingMove(_defaultMoveTime);
					}
				}
				return;
			}
			if (remaining == 0)
			{
				PublishMoveEvent(position, cards, remaining, false);
				if (_lastWinner == position)
				{
					_winningStreak++;
				}
				else
				{
					_winningStreak = 1;
				}
				_round++;
				_lastWinner = position;
				_gameOver = true;
				_midGame = false;
				// Each seat's score is Big2Rules.scoreForCardsLeft of its card count, negated, and
				// the winner takes the sum. If the other seats scored 2, 5 and 7 and the winner's
				// empty hand scored 0, the result is -2, -5, -7 and +14 for the winner.
				int[] scores = new int[4];
				int winnings = 0;
				for (int j = 0; j < 4; j++)
				{
					scores[j] = Big2Rules.scoreForCardsLeft(_currentHands[j].Count);
					winnings += scores[j];
					scores[j] = -1 * scores[j];
				}
				scores[position] = winnings;
				// The seat just before the winner then pays the whole amount and the other two pay
				// nothing; with the numbers above that is -14, 0, 0 and +14.
				if (_didNotDingDai)
				{
					scores[(position - 1 + 4) % 4] = -winnings;
					scores[(position - 2 + 4) % 4] = 0;
					scores[(position - 3 + 4) % 4] = 0;
				}
				// Each _scoreList entry is a running total after one hand, added to the previous
				// entry or to zeros if the list is empty.
				int[] previousTotals = new int[4];
				if (_scoreList.Count > 0)
				{
					previousTotals = _scoreList[_scoreList.Count - 1];
				}
				int[] totals = new int[4];
				for (int k = 0; k < 4; k++)
				{
					totals[k] = previousTotals[k] + scores[k];
				}
				_scoreList.Add(totals);
				PublishScoreEvent(position, scores, cards, _didNotDingDai);
				// The next deal starts with a first move again, led by _lastWinner.
				_firstMove = true;
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("process accepted move " + ex.Message + "   " + ex.StackTrace);
		}
	}

	/// <summary>
	/// Builds a play for seat _next. On a first lead it plays card 0 before anyone has won,
	/// otherwise the lowest card. Later it plays the whole hand if that is legal. If the following
	/// seat holds one card, it plays the highest single when nothing is to be beaten or it beats a
	/// single, and passes otherwise. Else it plays the lowest card on a free lead and passes on
	/// anything else.
	/// </summary>
	private int[] FindMove()
	{
		if (_firstMove)
		{
			if (_lastWinner == -1)
			{
				// A one-element int array holds 0, which is card 0.
				return new int[1];
			}
			return new int[1] { _currentHands[_next][0] };
		}
		int followingSeat = (_next + 1) % 4;
		if (Big2Rules.canPlay(_currentHands[_next].ToArray(), _moveToBeat) == Big2Rules.Big2ErrorCode.NoError)
		{
			return _currentHands[_next].ToArray();
		}
		if (_currentHands[followingSeat].Count == 1)
		{
			if (_moveToBeat != null && _moveToBeat.Length > 1)
			{
				return new int[0];
			}
			int[] highestSingle = new int[1] { _currentHands[_next][_currentHands[_next].Count - 1] };
			if (_moveToBeat != null && _moveToBeat.Length == 1)
			{
				if (highestSingle[0] > _moveToBeat[0])
				{
					return highestSingle;
				}
				return new int[0];
			}
			return highestSingle;
		}
		if (_moveToBeat == null || _moveToBeat.Length == 0)
		{
			return new int[1] { _currentHands[_next][0] };
		}
		return new int[0];
	}

	/// <summary>
	/// Sends only to su each seat's name and occupancy flag, with an empty name and false for an
	/// empty seat.
	/// </summary>
	protected virtual void SendTableInfo(ServerUser su)
	{
		Hashtable tableInfo = new Hashtable();
		bool[] connected = new bool[4];
		string[] names = new string[4];
		for (int i = 0; i < 4; i++)
		{
			if (_seatChart[i] != null)
			{
				names[i] = _seatChart[i].displayName;
				connected[i] = true;
			}
			else
			{
				names[i] = string.Empty;
				connected[i] = false;
			}
		}
		tableInfo.Add("eventType", (byte)229);
		tableInfo.Add("names", names);
		tableInfo.Add("connected", connected);
		SendEventToServerUser(su, Json.Serialize(tableInfo));
	}

	public void GotOperationFromClient(string messageString)
	{
	}

	private bool IsValidSeat(int seat)
	{
		return seat >= 0 && seat < _seatChart.Length;
	}

	/// <summary>
	/// Clients may send the seat as a string or as a number, so both forms are parsed, and an
	/// out-of-range seat drops the message. A ping refreshes that seat's lastReceived, a move goes
	/// to ProcessMoveEvent, and NextGameEvent marks the seat ready and can start a deal.
	/// </summary>
	public void GotMessageFromClient(string messageString)
	{
		AlrilioLog.LogDebug("We got message from client " + messageString);
		IDictionary message = (IDictionary)Json.Deserialize(messageString);
		switch (Convert.ToByte(message["eventType"]))
		{
		case (byte)Big2Enum.Big2ServerEventCodes.PingEvent:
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
			Debug.Log("Local server got ping event " + seat);
			if (!IsValidSeat(seat) || _seatChart[seat] == null)
			{
				break;
			}
			_seatChart[seat].lastReceived = DateTime.UtcNow;
			break;
		}
		case (byte)Big2Enum.Big2CustomEventCodes.NextGameEvent:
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
			if (!IsValidSeat(seat))
			{
				break;
			}
			_readyChart[seat] = true;
			Hashtable readyEvent = new Hashtable();
			readyEvent.Add("eventType", (byte)Big2Enum.Big2CustomEventCodes.NextGameEvent);
			readyEvent.Add("seat", seat);
			SendEventToAllServerUser(Json.Serialize(readyEvent));
			// A deal starts only when all four seats are filled and every human is ready; bots
			// count as ready.
			bool allReady = true;
			for (int i = 0; i < 4; i++)
			{
				if (_seatChart[i] == null || (!_readyChart[i] && !_seatChart[i].isBot))
				{
					allReady = false;
					break;
				}
			}
			if (!allReady)
			{
				break;
			}
			for (int j = 0; j < 4; j++)
			{
				_readyChart[j] = false;
			}
			_firstMove = true;
			_consecutivePass = 0;
			_moveToBeat = null;
			_gameOver = false;
			_midGame = true;
			// Resets the ready flags and per-hand state, deals 13 cards to each seat, then sends
			// each human its hand and gives each bot its hand directly.
			int[,] hands = deck.getHands(4, 13);
			for (int k = 0; k < 4; k++)
			{
				_currentHands[k].Clear();
				tableCards[k] = null;
				// On the first hand the seat dealt card 0 leads; after that the previous winner
				// does.
				if (_lastWinner == -1)
				{
					for (int l = 0; l < 13; l++)
					{
						if (hands[k, l] == 0)
						{
							_next = k;
						}
					}
				}
				else
				{
					_next = _lastWinner;
				}
				int[] hand = new int[13];
				for (int m = 0; m < 13; m++)
				{
					hand[m] = hands[k, m];
				}
				_currentHands[k].AddRange(hand);
				// Only the stored copy is sorted; the hand sent to players and bots keeps the
				// dealt order.
				_currentHands[k].Sort();
				ServerUser serverUser = _seatChart[k];
				Hashtable handEvent = new Hashtable();
				handEvent.Add("eventType", (byte)Big2Enum.Big2CustomEventCodes.HandEvent);
				handEvent.Add("position", k);
				handEvent.Add("hand", hand);
				if (serverUser.isBot)
				{
					botPlayers[k].DealtHand(hand);
				}
				else
				{
					SendEventToServerUser(serverUser, Json.Serialize(handEvent));
				}
			}
			// A bot that leads gets the longer first-move time; seat 0 is never started this way.
			if (_next != 0)
			{
				ServerUser nextUser = _seatChart[_next];
				if (nextUser.isBot)
				{
					botPlayers[_next].StartSendingMove(_defaultFirstMoveTime);
				}
			}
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
			if (!IsValidSeat(seat))
			{
				break;
			}
			// MiniJSON decodes whole numbers as long, so each card is unboxed as long before
			// conversion.
			List<object> cardList = (List<object>)message["cards"];
			int[] cards = new int[cardList.Count];
			for (int n = 0; n < cardList.Count; n++)
			{
				cards[n] = Convert.ToInt32((long)cardList[n]);
			}
			ProcessMoveEvent(seat, cards);
			break;
		}
		}
	}

	/// <summary>
	/// Broadcasts the move and then calls GotMove on each bot directly. Every seat must be filled,
	/// as it is during a hand, because each seat's isBot is read.
	/// </summary>
	protected virtual void PublishMoveEvent(int position, int[] cards, int remaining, bool forced)
	{
		Hashtable moveEvent = new Hashtable();
		moveEvent.Add("eventType", (byte)Big2Enum.Big2CustomEventCodes.SendMoveEvent);
		moveEvent.Add("seat", position);
		moveEvent.Add("cards", cards);
		moveEvent.Add("remaining", remaining);
		moveEvent.Add("forced", forced);
		SendEventToAllServerUser(Json.Serialize(moveEvent));
		for (int i = 0; i < 4; i++)
		{
			ServerUser serverUser = _seatChart[i];
			if (serverUser.isBot)
			{
				botPlayers[i].GotMove(position, remaining, cards, new int[0], 1);
			}
		}
	}

	/// <summary>
	/// Broadcasts the hand result, then calls SendScore on each bot with every multiplier and
	/// insurance value set to 1.
	/// </summary>
	protected virtual void PublishScoreEvent(int position, int[] scores, int[] cards, bool didNotDingDai)
	{
		Hashtable scoreEvent = new Hashtable();
		scoreEvent.Add("eventType", (byte)Big2Enum.Big2CustomEventCodes.ScoreEvent);
		scoreEvent.Add("position", position);
		scoreEvent.Add("scores", scores);
		scoreEvent.Add("cards", cards);
		scoreEvent.Add("didNotDingDai", didNotDingDai);
		SendEventToAllServerUser(Json.Serialize(scoreEvent));
		float[] scoreMultiplier = new float[4];
		float[] scoreInsurance = new float[4];
		for (int i = 0; i < 4; i++)
		{
			scoreMultiplier[i] = 1f;
			scoreInsurance[i] = 1f;
		}
		for (int j = 0; j < 4; j++)
		{
			ServerUser serverUser = _seatChart[j];
			if (serverUser.isBot)
			{
				botPlayers[j].SendScore(scores, cards, new int[0], scoreMultiplier, scoreInsurance, 1, false);
			}
		}
	}

	protected virtual void PublishNextGameEvent(int position)
	{
		Hashtable nextGameEvent = new Hashtable();
		nextGameEvent.Add("eventType", (byte)Big2Enum.Big2CustomEventCodes.NextGameEvent);
		nextGameEvent.Add("seat", position);
		SendEventToAllServerUser(Json.Serialize(nextGameEvent));
	}

	/// <summary>
	/// Stores the latest running totals (zeros if none), the round, whether a hand is in progress,
	/// the last winner, the turn, the hands and tableCards. _moveToBeat and the pass count are not
	/// stored; LoadSavedGame derives them from tableCards.
	/// </summary>
	public void SaveGameState()
	{
		GameState gameState = new GameState();
		if (_scoreList.Count == 0)
		{
			gameState.scores = new int[4];
		}
		else
		{
			gameState.scores = _scoreList[_scoreList.Count - 1];
		}
		gameState.round = _round;
		gameState.inGame = !_gameOver;
		gameState.lastWinner = _lastWinner;
		gameState.turn = _next;
		gameState.hands = _currentHands;
		gameState.tableCards = tableCards;
		SerializeGameState(gameState);
	}

	/// <summary>
	/// Binary-serializes the state and stores it Base64-encoded under the "GameState" key, saving
	/// PlayerPrefs at once.
	/// </summary>
	private void SerializeGameState(GameState gs)
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		MemoryStream memoryStream = new MemoryStream();
		binaryFormatter.Serialize(memoryStream, gs);
		PlayerPrefs.SetString("GameState", Convert.ToBase64String(memoryStream.GetBuffer()));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Restores the fields from the save, or resets them when no save exists. The returned state,
	/// which may be null, is what savedGameLoaded expects next.
	/// </summary>
	public GameState LoadSavedGame()
	{
		Debug.Log("Loading Game State");
		GameState gameState = DeserializeGameState();
		if (gameState != null)
		{
			for (int i = 0; i < 4; i++)
			{
				tableCards[i] = gameState.tableCards[i];
				_currentHands[i] = gameState.hands[i];
			}
			_next = gameState.turn;
			_lastWinner = gameState.lastWinner;
			_round = gameState.round;
			_gameOver = !gameState.inGame;
			_moveToBeat = null;
			_consecutivePass = 0;
			// Walks back from the seat before _next. The first seat with a non-empty last play
			// supplies _moveToBeat, and each seat passed on the way adds a pass. With _next 2,
			// seat 1 empty and seat 0 having played [5], the result is a pass count of 1 and [5]
			// to beat.
			for (int j = 1; j < 4; j++)
			{
				if (tableCards[(_next - j + 4) % 4] != null && tableCards[(_next - j + 4) % 4].Count != 0)
				{
					_moveToBeat = tableCards[(_next - j + 4) % 4].ToArray();
					break;
				}
				_consecutivePass++;
			}
			int[] cardsLeft = new int[4];
			for (int k = 0; k < 4; k++)
			{
				cardsLeft[k] = gameState.hands[k].Count;
			}
			int[] allCardsLeft = new int[gameState.hands[0].Count + gameState.hands[1].Count + gameState.hands[2].Count + gameState.hands[3].Count];
			int index = 0;
			for (int l = 0; l < 4; l++)
			{
				for (int m = 0; m < gameState.hands[l].Count; m++)
				{
					allCardsLeft[index] = gameState.hands[l][m];
					index++;
				}
			}
			// All 52 cards still in hands means nobody has played yet, so the next play is a first
			// move.
			_firstMove = allCardsLeft.Length == 52;
			// The saved totals are appended as the base for later running totals.
			_scoreList.Add(gameState.scores);
		}
		else
		{
			Debug.Log("data Is null or empty, not saved game");
			for (int n = 0; n < 4; n++)
			{
				tableCards[n] = null;
			}
			_next = -1;
			_lastWinner = -1;
			_moveToBeat = null;
			_scoreList.Add(new int[4]);
		}
		return gameState;
	}

	/// <summary>
	/// Returns null when the key is missing or empty; otherwise the binder decides which types may
	/// be built.
	/// </summary>
	private GameState DeserializeGameState()
	{
		string savedState = PlayerPrefs.GetString("GameState");
		if (!string.IsNullOrEmpty(savedState))
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			binaryFormatter.Binder = new GameStateBinder();
			return (GameState)binaryFormatter.Deserialize(new MemoryStream(Convert.FromBase64String(savedState)));
		}
		return null;
	}

	/// <summary>
	/// Pushes the restored position to the bots in seats 1-3 using _next, _moveToBeat,
	/// _consecutivePass and _lastWinner, so it must run after LoadSavedGame. Each bot gets its own
	/// hand, every seat's card count, all cards still held and its seat's last table play, then its
	/// score and the round.
	/// </summary>
	public void savedGameLoaded(GameState gs)
	{
		int[] cardsLeft = new int[4];
		for (int i = 0; i < 4; i++)
		{
			cardsLeft[i] = gs.hands[i].Count;
		}
		int[] allCardsLeft = new int[gs.hands[0].Count + gs.hands[1].Count + gs.hands[2].Count + gs.hands[3].Count];
		int index = 0;
		for (int j = 0; j < 4; j++)
		{
			for (int k = 0; k < gs.hands[j].Count; k++)
			{
				allCardsLeft[index] = gs.hands[j][k];
				index++;
			}
		}
		int[] previousCards;
		if (gs.tableCards[0] != null)
		{
			previousCards = gs.tableCards[0].ToArray();
		}
		else
		{
			previousCards = null;
		}
		for (int l = 1; l < 4; l++)
		{
			previousCards = ((gs.tableCards[l] == null) ? null : gs.tableCards[l].ToArray());
			botPlayers[l].setCurrentGameState(l, _next, cardsLeft, _moveToBeat, _consecutivePass, gs.hands[l].ToArray(), _lastWinner, gs.inGame, allCardsLeft, previousCards);
			botPlayers[l].SetScoreAndRound(gs.scores[l], gs.round, 0);
		}
	}
}
