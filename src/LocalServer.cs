using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using MiniJSON;
using UnityEngine;

public class LocalServer : MonoBehaviour
{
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

	private bool _midGame;

	private ServerUser[] _seatChart = new ServerUser[4];

	private bool[] _readyChart = new bool[4];

	private DeckOfCards deck = new DeckOfCards();

	private List<int>[] _currentHands = new List<int>[4]
	{
		new List<int>(),
		new List<int>(),
		new List<int>(),
		new List<int>()
	};

	private int _round = 1;

	public int[] _moveToBeat;

	private int _consecutivePass;

	private bool _didNotDingDai;

	private int _winningStreak;

	private List<int[]> _scoreList = new List<int[]>();

	private bool _gameOver = true;

	public int _next = -1;

	public int _lastWinner = -1;

	public bool _firstMove = true;

	private float _defaultReadyTime = 60000f;

	private float _defaultFirstMoveTime = 30000f;

	private float _defaultMoveTime = 15000f;

	private List<int>[] tableCards = new List<int>[4];

	public BotGamePlayer[] botPlayers = new BotGamePlayer[4];

	private void OnDisable()
	{
		if (_isSinglePlayer && MultiServerConnector._loadGame && PreferenceHelper.GetAutoSave())
		{
			SaveGameState();
		}
	}

	public void networkPlayerConnected(int hostId, int connectionId, int channelId)
	{
		Debug.Log("Local Server networkPlayerConnected: " + connectionId);
		Debug.Log("Someone just connected to this server");
		int num = -1;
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
				num = 2;
			}
			else if (_seatChart[1] == null)
			{
				_seatChart[1] = serverUser;
				num = 1;
			}
			else if (_seatChart[3] == null)
			{
				_seatChart[3] = serverUser;
				num = 3;
			}
			else
			{
				Hashtable hashtable = new Hashtable();
				hashtable.Add("responseType", (byte)113);
				hashtable.Add("result", false);
				hashtable.Add("reason", "The table is full");
				SendOperationToServerUser(serverUser, Json.Serialize(hashtable));
				return;
			}
		}
		else
		{
			Hashtable hashtable2 = new Hashtable();
			hashtable2.Add("responseType", (byte)113);
			hashtable2.Add("result", false);
			hashtable2.Add("reason", "The table is full");
			SendOperationToServerUser(serverUser, Json.Serialize(hashtable2));
			return;
		}
		Hashtable hashtable3 = new Hashtable();
		hashtable3.Add("responseType", (byte)113);
		hashtable3.Add("result", true);
		hashtable3.Add("seat", num);
		hashtable3.Add("serverId", string.Empty);
		bool[] array = new bool[4];
		string[] array2 = new string[4];
		for (int i = 0; i < 4; i++)
		{
			if (_seatChart[i] == null)
			{
				array[i] = false;
				array2[i] = string.Empty;
				continue;
			}
			array[i] = true;
			array2[i] = _seatChart[i].displayName;
		}
		hashtable3.Add("connected", array);
		hashtable3.Add("names", array2);
		SendOperationToServerUser(serverUser, Json.Serialize(hashtable3));
		Hashtable hashtable4 = new Hashtable();
		hashtable4.Add("eventType", (byte)255);
		hashtable4.Add("seat", num);
		hashtable4.Add("peerId", serverUser.displayName);
		hashtable4.Add("isBot", false);
		hashtable4.Add("serverId", string.Empty);
		string message = Json.Serialize(hashtable4);
		SendEventToAllServerUser(message);
	}

	public void networkPlayerDisconnected(int connectionId)
	{
		Debug.Log("Local Server  peerDidChangeStateToNotConnectedEvent: " + connectionId);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("eventType", (byte)254);
		for (int i = 0; i < 4; i++)
		{
			if (_seatChart[i] != null && _seatChart[i].connectionId == connectionId)
			{
				_seatChart[i] = null;
				hashtable.Add("seat", i);
				SendEventToAllServerUser(Json.Serialize(hashtable));
				break;
			}
		}
	}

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
				string text = "Bot" + i;
				ServerUser serverUser = new ServerUser(text, text, true, 0, 0, 0, DateTime.UtcNow);
				_seatChart[i] = serverUser;
				int num = i;
				Hashtable hashtable = new Hashtable();
				hashtable.Add("eventType", (byte)255);
				hashtable.Add("seat", num);
				hashtable.Add("peerId", text);
				hashtable.Add("isBot", true);
				hashtable.Add("serverId", LocalMultiPlayer.getLocalPeerId());
				string message = Json.Serialize(hashtable);
				SendEventToAllServerUser(message);
			}
		}
	}

	private void Start()
	{
		GameObject gameObject = GameObject.Find("11MultiClient");
		if ((bool)gameObject)
		{
			_multiPeer = gameObject.GetComponent<MultiPeerClientInterface>();
			_multiPeer._localServer = this;
			_isSinglePlayer = false;
		}
		else
		{
			GameObject gameObject2 = GameObject.Find("13LocalMultiClient");
			_multiPeer = gameObject2.GetComponent<LocalMultiPeerClient>();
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
		GameObject gameObject = GameObject.Find("11MultiClient");
		if ((bool)gameObject)
		{
			_multiPeer = gameObject.GetComponent<MultiPeerClientInterface>();
		}
	}

	public void BroadcastPing()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("eventType", (byte)199);
		SendEventToAllServerUser(Json.Serialize(hashtable));
	}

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

	public void SendEventToAllServerUser(string message)
	{
		ServerUser[] seatChart = _seatChart;
		foreach (ServerUser serverUser in seatChart)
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

	public int PlayerCount()
	{
		int num = 0;
		for (int i = 0; i < 4; i++)
		{
			if (_seatChart[i] != null)
			{
				num++;
			}
		}
		return num;
	}

	private void ProcessMoveEvent(int position, int[] cards)
	{
		bool flag = true;
		string empty = string.Empty;
		if (_next != position)
		{
			Debug.Log("NOT HIS TURN next " + _next + " pos = " + position);
			empty = "Not his turn next " + _next + " pos = " + position;
			flag = false;
		}
		if (_lastWinner == -1 && _firstMove)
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
				empty = "No 3 of D";
				flag = false;
			}
		}
		if (Big2Rules.canPlay(cards, _moveToBeat) != Big2Rules.Big2ErrorCode.NoError)
		{
			flag = false;
			empty = "Big 2 Rules violation " + HelperScript.ArrayToString(cards) + " moveTobeat = " + HelperScript.ArrayToString(_moveToBeat);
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
		int[] array = cards;
		foreach (int item in array)
		{
			if (!_currentHands[position].Contains(item))
			{
				flag = false;
				empty = "The currenthand does not have this card!!! " + item;
			}
		}
		int num = _currentHands[position].Count - cards.Length;
		if (flag && num != 0)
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
						flag = false;
						empty = "You must play something";
					}
					else if (_moveToBeat.Length == 1 && HelperScript.GetBigCard(_currentHands[position]) > _moveToBeat[0])
					{
						_didNotDingDai = true;
					}
				}
			}
		}
		if (!flag)
		{
			if (!_gameOver)
			{
				ServerUser su = _seatChart[position];
				Hashtable hashtable = new Hashtable();
				hashtable.Add("responseType", (byte)107);
				hashtable.Add("result", false);
				hashtable.Add("seat", position);
				hashtable.Add("reason", empty);
				SendOperationToServerUser(su, Json.Serialize(hashtable));
			}
		}
		else
		{
			ProcessAcceptedMove(cards, position, num);
		}
	}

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
			List<int> list = new List<int>(cards);
			for (int i = 0; i < cards.Length; i++)
			{
				_currentHands[position].Remove(cards[i]);
			}
			tableCards[position] = list;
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
				int[] array = new int[4];
				int num = 0;
				for (int j = 0; j < 4; j++)
				{
					array[j] = Big2Rules.scoreForCardsLeft(_currentHands[j].Count);
					num += array[j];
					array[j] = -1 * array[j];
				}
				array[position] = num;
				if (_didNotDingDai)
				{
					array[(position - 1 + 4) % 4] = -num;
					array[(position - 2 + 4) % 4] = 0;
					array[(position - 3 + 4) % 4] = 0;
				}
				int[] array2 = new int[4];
				if (_scoreList.Count > 0)
				{
					array2 = _scoreList[_scoreList.Count - 1];
				}
				int[] array3 = new int[4];
				for (int k = 0; k < 4; k++)
				{
					array3[k] = array2[k] + array[k];
				}
				_scoreList.Add(array3);
				PublishScoreEvent(position, array, cards, _didNotDingDai);
				_firstMove = true;
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("process accepted move " + ex.Message + "   " + ex.StackTrace);
		}
	}

	private int[] FindMove()
	{
		if (_firstMove)
		{
			if (_lastWinner == -1)
			{
				return new int[1];
			}
			return new int[1] { _currentHands[_next][0] };
		}
		int num = (_next + 1) % 4;
		if (Big2Rules.canPlay(_currentHands[_next].ToArray(), _moveToBeat) == Big2Rules.Big2ErrorCode.NoError)
		{
			return _currentHands[_next].ToArray();
		}
		if (_currentHands[num].Count == 1)
		{
			if (_moveToBeat != null && _moveToBeat.Length > 1)
			{
				return new int[0];
			}
			int[] array = new int[1] { _currentHands[_next][_currentHands[_next].Count - 1] };
			if (_moveToBeat != null && _moveToBeat.Length == 1)
			{
				if (array[0] > _moveToBeat[0])
				{
					return array;
				}
				return new int[0];
			}
			return array;
		}
		if (_moveToBeat == null || _moveToBeat.Length == 0)
		{
			return new int[1] { _currentHands[_next][0] };
		}
		return new int[0];
	}

	protected virtual void SendTableInfo(ServerUser su)
	{
		Hashtable hashtable = new Hashtable();
		bool[] array = new bool[4];
		string[] array2 = new string[4];
		for (int i = 0; i < 4; i++)
		{
			if (_seatChart[i] != null)
			{
				array2[i] = _seatChart[i].displayName;
				array[i] = true;
			}
			else
			{
				array2[i] = string.Empty;
				array[i] = false;
			}
		}
		hashtable.Add("eventType", (byte)229);
		hashtable.Add("names", array2);
		hashtable.Add("connected", array);
		SendEventToServerUser(su, Json.Serialize(hashtable));
	}

	public void GotOperationFromClient(string messageString)
	{
	}

	private bool IsValidSeat(int seat)
	{
		return seat >= 0 && seat < _seatChart.Length;
	}

	public void GotMessageFromClient(string messageString)
	{
		AlrilioLog.LogDebug("We got message from client " + messageString);
		IDictionary dictionary = (IDictionary)Json.Deserialize(messageString);
		byte b = Convert.ToByte(dictionary["eventType"]);
		switch (b)
		{
		case 199:
		{
			int num5;
			if (dictionary["seat"].GetType() == typeof(string))
			{
				num5 = int.Parse((string)dictionary["seat"]);
			}
			else
			{
				num5 = Convert.ToInt32(dictionary["seat"]);
			}
			Debug.Log("Local server got ping event " + num5);
			if (!IsValidSeat(num5) || _seatChart[num5] == null)
			{
				break;
			}
			_seatChart[num5].lastReceived = DateTime.UtcNow;
			break;
		}
		case 106:
		{
			int num;
			if (dictionary["seat"].GetType() == typeof(string))
			{
				num = int.Parse((string)dictionary["seat"]);
			}
			else
			{
				num = Convert.ToInt32(dictionary["seat"]);
			}
			if (!IsValidSeat(num))
			{
				break;
			}
			_readyChart[num] = true;
			Hashtable hashtable = new Hashtable();
			hashtable.Add("eventType", (byte)106);
			hashtable.Add("seat", num);
			SendEventToAllServerUser(Json.Serialize(hashtable));
			bool flag = true;
			for (int i = 0; i < 4; i++)
			{
				if (_seatChart[i] == null || (!_readyChart[i] && !_seatChart[i].isBot))
				{
					flag = false;
					break;
				}
			}
			if (!flag)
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
			int[,] hands = deck.getHands(4, 13);
			for (int k = 0; k < 4; k++)
			{
				_currentHands[k].Clear();
				tableCards[k] = null;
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
				int[] array = new int[13];
				for (int m = 0; m < 13; m++)
				{
					array[m] = hands[k, m];
				}
				_currentHands[k].AddRange(array);
				_currentHands[k].Sort();
				ServerUser serverUser = _seatChart[k];
				Hashtable hashtable2 = new Hashtable();
				hashtable2.Add("eventType", (byte)108);
				hashtable2.Add("position", k);
				hashtable2.Add("hand", array);
				if (serverUser.isBot)
				{
					botPlayers[k].DealtHand(array);
				}
				else
				{
					SendEventToServerUser(serverUser, Json.Serialize(hashtable2));
				}
			}
			if (_next != 0)
			{
				ServerUser serverUser2 = _seatChart[_next];
				if (serverUser2.isBot)
				{
					botPlayers[_next].StartSendingMove(_defaultFirstMoveTime);
				}
			}
			break;
		}
		case 107:
		{
			int num2;
			if (dictionary["seat"].GetType() == typeof(string))
			{
				num2 = int.Parse((string)dictionary["seat"]);
			}
			else
			{
				num2 = Convert.ToInt32(dictionary["seat"]);
			}
			if (!IsValidSeat(num2))
			{
				break;
			}
			List<object> list = (List<object>)dictionary["cards"];
			int[] array2 = new int[list.Count];
			for (int n = 0; n < list.Count; n++)
			{
				array2[n] = Convert.ToInt32((long)list[n]);
			}
			ProcessMoveEvent(num2, array2);
			break;
		}
		}
	}

	protected virtual void PublishMoveEvent(int position, int[] cards, int remaining, bool forced)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("eventType", (byte)107);
		hashtable.Add("seat", position);
		hashtable.Add("cards", cards);
		hashtable.Add("remaining", remaining);
		hashtable.Add("forced", forced);
		SendEventToAllServerUser(Json.Serialize(hashtable));
		for (int i = 0; i < 4; i++)
		{
			ServerUser serverUser = _seatChart[i];
			if (serverUser.isBot)
			{
				botPlayers[i].GotMove(position, remaining, cards, new int[0], 1);
			}
		}
	}

	protected virtual void PublishScoreEvent(int position, int[] scores, int[] cards, bool didNotDingDai)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("eventType", (byte)109);
		hashtable.Add("position", position);
		hashtable.Add("scores", scores);
		hashtable.Add("cards", cards);
		hashtable.Add("didNotDingDai", didNotDingDai);
		SendEventToAllServerUser(Json.Serialize(hashtable));
		float[] array = new float[4];
		float[] array2 = new float[4];
		for (int i = 0; i < 4; i++)
		{
			array[i] = 1f;
			array2[i] = 1f;
		}
		for (int j = 0; j < 4; j++)
		{
			ServerUser serverUser = _seatChart[j];
			if (serverUser.isBot)
			{
				botPlayers[j].SendScore(scores, cards, new int[0], array, array2, 1, false);
			}
		}
	}

	protected virtual void PublishNextGameEvent(int position)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("eventType", (byte)106);
		hashtable.Add("seat", position);
		SendEventToAllServerUser(Json.Serialize(hashtable));
	}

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

	private void SerializeGameState(GameState gs)
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		MemoryStream memoryStream = new MemoryStream();
		binaryFormatter.Serialize(memoryStream, gs);
		PlayerPrefs.SetString("GameState", Convert.ToBase64String(memoryStream.GetBuffer()));
		PlayerPrefs.Save();
	}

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
			for (int j = 1; j < 4; j++)
			{
				if (tableCards[(_next - j + 4) % 4] != null && tableCards[(_next - j + 4) % 4].Count != 0)
				{
					_moveToBeat = tableCards[(_next - j + 4) % 4].ToArray();
					break;
				}
				_consecutivePass++;
			}
			int[] array = new int[4];
			for (int k = 0; k < 4; k++)
			{
				array[k] = gameState.hands[k].Count;
			}
			int[] array2 = new int[gameState.hands[0].Count + gameState.hands[1].Count + gameState.hands[2].Count + gameState.hands[3].Count];
			int num = 0;
			for (int l = 0; l < 4; l++)
			{
				for (int m = 0; m < gameState.hands[l].Count; m++)
				{
					array2[num] = gameState.hands[l][m];
					num++;
				}
			}
			_firstMove = ((array2.Length == 52) ? true : false);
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

	private GameState DeserializeGameState()
	{
		string @string = PlayerPrefs.GetString("GameState");
		if (!string.IsNullOrEmpty(@string))
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			binaryFormatter.Binder = new GameStateBinder();
			return (GameState)binaryFormatter.Deserialize(new MemoryStream(Convert.FromBase64String(@string)));
		}
		return null;
	}

	public void savedGameLoaded(GameState gs)
	{
		int[] array = new int[4];
		for (int i = 0; i < 4; i++)
		{
			array[i] = gs.hands[i].Count;
		}
		int[] array2 = new int[gs.hands[0].Count + gs.hands[1].Count + gs.hands[2].Count + gs.hands[3].Count];
		int num = 0;
		for (int j = 0; j < 4; j++)
		{
			for (int k = 0; k < gs.hands[j].Count; k++)
			{
				array2[num] = gs.hands[j][k];
				num++;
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
			botPlayers[l].setCurrentGameState(l, _next, array, _moveToBeat, _consecutivePass, gs.hands[l].ToArray(), _lastWinner, gs.inGame, array2, previousCards);
			botPlayers[l].SetScoreAndRound(gs.scores[l], gs.round, 0);
		}
	}
}
