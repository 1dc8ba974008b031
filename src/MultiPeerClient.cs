/*
 * Runs one peer of a four-seat local table over Bluetooth, and carries JSON messages over Unity's
 * low-level NetworkTransport on kPort. A host calls becomeAServer, which starts the Bluetooth
 * server; when listening starts, it opens a transport host on that port. A client calls
 * becomeAClient and picks a device; once the Bluetooth link exists, it connects the transport to
 * loopback on the same port. Update takes one transport event per frame and sends client data to
 * the local server, or a host's replies to the operation and event handlers. If Bluetooth is off,
 * _desiredMode remembers which role to resume when the adapter comes on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using LostPolygon.AndroidBluetoothMultiplayer;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon.LoadBalancing;

/// <summary>
/// Builds on MultiPeerClientInterface, which supplies the seat table, the local server reference
/// and the event and operation dispatch that this class feeds.
/// </summary>
public class MultiPeerClient : MultiPeerClientInterface
{
	//time server started pinging
	DateTime _lastPing;


	//NetworkTransport variables
	byte _channelReliable;

	/// <summary>
	/// -1 means this peer has no outgoing transport connection; Update and RepeatingFunction use
	/// that to tell a host, or a peer not yet connected, from a joined client.
	/// </summary>
	int _myConnectionId = -1;
	int _myHostId;

	/// <summary>
	/// The client always dials loopback on kPort, which is also the port given to the Bluetooth
	/// plugin's StartServer and Connect and the port the host's transport listens on.
	/// </summary>
	const string kLocalIp = "127.0.0.1";
	const int kPort = 28000;

	// Connected peers
	HashSet<int> _connectedIds = new HashSet<int>();
	// Bluetooth mode, used in callbacks
	BluetoothMultiplayerMode _desiredMode;

	/// <summary>
	/// Unity setup happens in Awake and Start, not here.
	/// </summary>
	public MultiPeerClient()
	{

	}


	/// <summary>
	/// InvokeRepeating in Start calls this every 15 seconds after a 15 second delay. A peer with a
	/// local server pings all clients and checks for dropped ones. A joined client either gives up
	/// on a silent server or sends its own ping with its seat.
	/// </summary>
	void RepeatingFunction() 
	{
		Debug.Log ("REPEATING function");
		if (_localServer) {
			
			//ping clients
			_localServer.BroadcastPing();

			//check if clients disconnected
			_localServer.CheckClientDisconnect();


		} else {
			//i am a client connect to the server telling them i am alive
			if (_myConnectionId != -1) {
				// _lastPing is set on connecting and refreshed by a ping event (eventType 199) from the
				// server and by a successful join, so this measures how long the server has been silent.
				double secondsFromLastPing = (DateTime.UtcNow - _lastPing).TotalSeconds;

				//last ping was 30 seconds ago i will pretend the server has disconnected
				if(secondsFromLastPing > (15 * 2))
				{
					// Timeout example: last ping at 0s and a check at 45s gives 45 > 30, so
					// advertising stops, an alert is queued, the menu loads and this object is
					// destroyed. OnDestroy then ends the session and removes the Bluetooth
					// handlers.
					StopAdvertising();
					AlertPanel.Instance().addAlert ("Alert.ServerDisconnected", "Alert.LostConnectionWithServer", new string[]{"Alert.OK"});

					SceneManager.LoadScene ("02Menu2_02");
					Destroy (gameObject);

				}
				else
				{

					// The ping goes up as an eventType and seat table, the same shape SendMove and
					// NextGame send.
					Hashtable message = new Hashtable();

					message.Add ("eventType", (byte)Big2Enum.Big2ServerEventCodes.PingEvent);
					message.Add ("seat", _tablePosition);

					SendMessageToServer(message);
				}
			}
		}
	}

	void Start()
	{
		// Allocates the four seats before the repeating timer starts; each entry begins as a
		// default struct with every seat unconnected.
		userInfos = new UserInfo[ 4 ];

		InvokeRepeating ("RepeatingFunction", 15f, 15f);

	}

	void Awake()
	{
		init ();
	}

	/// <summary>
	/// Starts the transport, ends any earlier local session and resets its id, marks this peer as
	/// not a server, and starts advertising. It then initializes the Bluetooth plugin and
	/// subscribes every handler that OnDestroy removes. Running from Awake puts all of this in
	/// place before Start.
	/// </summary>
	void init() 
	{
		NetworkTransport.Init ();
		LocalMultiPlayer.disconnectAndEndSession ();
		LocalMultiPlayer.resetSessionId ();

		isMultiPeerServer = false;

		StartAdvertising ();

		// Setting Bluetooth UUID; AndroidBluetoothMultiplayer plugin will
		// automatically use it for plugin initialization
		AndroidBluetoothMultiplayer.Initialize("8ce255c0-200a-11e0-ac64-0800200smapp");

		// Setting plugin verbosity
		AndroidBluetoothMultiplayer.SetVerboseLog(true);

		// Subscribe to Bluetooth events
		AndroidBluetoothMultiplayer.ListeningStarted += OnBluetoothListeningStarted;
		AndroidBluetoothMultiplayer.ListeningStopped += OnBluetoothListeningStopped;
		AndroidBluetoothMultiplayer.AdapterEnabled += OnBluetoothAdapterEnabled;
		AndroidBluetoothMultiplayer.AdapterEnableFailed += OnBluetoothAdapterEnableFailed;
		AndroidBluetoothMultiplayer.AdapterDisabled += OnBluetoothAdapterDisabled;
		AndroidBluetoothMultiplayer.DiscoverabilityEnabled += OnBluetoothDiscoverabilityEnabled;
		AndroidBluetoothMultiplayer.DiscoverabilityEnableFailed += OnBluetoothDiscoverabilityEnableFailed;
		AndroidBluetoothMultiplayer.ConnectedToServer += OnBluetoothConnectedToServer;
		AndroidBluetoothMultiplayer.ConnectionToServerFailed += OnBluetoothConnectionToServerFailed;
		AndroidBluetoothMultiplayer.DisconnectedFromServer += OnBluetoothDisconnectedFromServer;
		AndroidBluetoothMultiplayer.ClientConnected += OnBluetoothClientConnected;
		AndroidBluetoothMultiplayer.ClientDisconnected += OnBluetoothClientDisconnected;
		AndroidBluetoothMultiplayer.DevicePicked += OnBluetoothDevicePicked;
	}



	/// <summary>
	/// Reverses init. It removes the same thirteen handlers from the plugin's static events, so
	/// that none keeps calling into this destroyed object, and then shuts the transport down.
	/// </summary>
	void OnDestroy() 
	{
		StopAdvertising ();
		LocalMultiPlayer.disconnectAndEndSession ();



		AndroidBluetoothMultiplayer.ListeningStarted -= OnBluetoothListeningStarted;
		AndroidBluetoothMultiplayer.ListeningStopped -= OnBluetoothListeningStopped;
		AndroidBluetoothMultiplayer.AdapterEnabled -= OnBluetoothAdapterEnabled;
		AndroidBluetoothMultiplayer.AdapterEnableFailed -= OnBluetoothAdapterEnableFailed;
		AndroidBluetoothMultiplayer.AdapterDisabled -= OnBluetoothAdapterDisabled;
		AndroidBluetoothMultiplayer.DiscoverabilityEnabled -= OnBluetoothDiscoverabilityEnabled;
		AndroidBluetoothMultiplayer.DiscoverabilityEnableFailed -= OnBluetoothDiscoverabilityEnableFailed;
		AndroidBluetoothMultiplayer.ConnectedToServer -= OnBluetoothConnectedToServer;
		AndroidBluetoothMultiplayer.ConnectionToServerFailed -= OnBluetoothConnectionToServerFailed;
		AndroidBluetoothMultiplayer.DisconnectedFromServer -= OnBluetoothDisconnectedFromServer;
		AndroidBluetoothMultiplayer.ClientConnected -= OnBluetoothClientConnected;
		AndroidBluetoothMultiplayer.ClientDisconnected -= OnBluetoothClientDisconnected;
		AndroidBluetoothMultiplayer.DevicePicked -= OnBluetoothDevicePicked;

		NetworkTransport.Shutdown();
	}
		
	// Update is called once per frame

	void Update () 
	{
		// Each frame reads at most one event, so a burst of messages is drained one per frame.
		// Data is decoded from only the first dataSize bytes of the fresh 1024-byte buffer.
		int recHostId;
		int recConnectionId;
		int channelId;
		byte[] recBuffer = new byte[1024];
		int bufferSize = 1024;
		int dataSize;
		byte error;
		NetworkEventType recNetworkEvent = NetworkTransport.Receive(out recHostId, out recConnectionId, out channelId, recBuffer, bufferSize, out dataSize, out error);

		switch (recNetworkEvent)
		{
		case NetworkEventType.Nothing:
			break;
		// An id equal to _myConnectionId is this client's own link to the host and needs nothing.
		// Any other id is a client reaching this host, so the local server is asked to seat it.
		// The id goes into _connectedIds only if the player count grew, so a refused connection
		// never counts as a seated player's later disconnect.
		case NetworkEventType.ConnectEvent:
			{
				//when i connect to the server
				if (_myConnectionId == recConnectionId)
				{
				}
				else
				{
					int seated = _localServer.PlayerCount ();
					_localServer.networkPlayerConnected (recHostId, recConnectionId, channelId);
					if (_localServer.PlayerCount () > seated)
						_connectedIds.Add (recConnectionId);
				}
			}
			break;
		// With no outgoing connection this peer is the host, so incoming data is method
		// GotMessageForServer with a nested message object, which is serialized again and handed
		// to the local server. A client instead receives GotOperationResponse or GotMultiEvent
		// with the message as a JSON string, the shape SendMessageToClient builds.
		case NetworkEventType.DataEvent:

			//the message is from server to clients
			if (_myConnectionId == -1)
			{
				string data = StringUtils.GetString (recBuffer, dataSize);
				IDictionary dictionary = (IDictionary)MiniJSON.Json.Deserialize (data);

				string methodName = (string)dictionary ["method"];
				IDictionary message = (IDictionary)dictionary ["message"];

				switch (methodName) {
				case "GotMessageForServer":
					GotMessageForServer (MiniJSON.Json.Serialize (message));
					break;
				default:
					break;
				}
			}
			else
			{
				string data = StringUtils.GetString (recBuffer, dataSize);
				IDictionary dictionary = (IDictionary)MiniJSON.Json.Deserialize (data);

				string methodName = (string)dictionary ["method"];
				string message = (string)dictionary ["message"];

				switch (methodName) {
				case "GotOperationResponse":
					GotOperationResponse (message);
					break;
				case "GotMultiEvent":
					GotMultiEvent (message);
					break;
				default:
					Debug.Log ("FenviNor : wtf is this ?"+methodName);
					break;
				}
			}

			break;
		// Losing the host connection, or losing a seated client while hosting, ends the game: an
		// alert is queued, the menu loads and this object is destroyed. Disconnects of ids that
		// were never seated are ignored.
		case NetworkEventType.DisconnectEvent:
			if (_myConnectionId == recConnectionId)
			{
				_myConnectionId = -1;
				AlertPanel.Instance().addAlert ("Alert.APlayerDisconnected", "Alert.LostConnectionWithServer", new string[]{"Alert.OK"});
				SceneManager.LoadScene ("02Menu2_02");
				Destroy (gameObject);
			}
			else if(_connectedIds.Contains(recConnectionId))
			{
				_localServer.networkPlayerDisconnected (recConnectionId);
				AlertPanel.Instance().addAlert ("Alert.APlayerDisconnected", "Alert.LostConnectionWithServer", new string[]{"Alert.OK"});
				SceneManager.LoadScene ("02Menu2_02");
				Destroy (gameObject);
				_connectedIds.Remove (recConnectionId);
			}

			break;
		}
	}

	void ConnectToServer()
	{
		// Called once Bluetooth reports a link to the host. It opens a client host on port 0, so
		// the system picks a free port, with one reliable channel and up to 4 connections. It then
		// connects to loopback on kPort. _lastPing is reset here so the 30 second timeout counts
		// from connect time, and a Connect error is only logged.
		NetworkTransport.Init ();
		ConnectionConfig config = new ConnectionConfig();
		_channelReliable = config.AddChannel(QosType.Reliable);

		HostTopology topology = new HostTopology(config, 4);
		_myHostId = NetworkTransport.AddHost(topology, 0);

		Debug.Log (kLocalIp + " " + kPort);

		byte error;
		_myConnectionId = NetworkTransport.Connect(_myHostId, kLocalIp, kPort, 0, out error);
		_lastPing = DateTime.UtcNow;
		if (error != (byte)NetworkError.Ok)
		{
			NetworkError nerror = (NetworkError)error;
			Debug.Log("FenviNor: ConnectToServer Error " +nerror.ToString());
		}

	}

	void InitializeServer()
	{
		// Called when Bluetooth listening starts. It opens the host on kPort with one reliable
		// channel and room for 4 connections; client ConnectEvents in Update arrive there.
		NetworkTransport.Init ();
		ConnectionConfig config = new ConnectionConfig();
		int _channelReliable = config.AddChannel(QosType.Reliable);
		HostTopology topology = new HostTopology(config, 4);
		int mHostId = NetworkTransport.AddHost(topology, kPort);
	}



	/// <summary>
	/// Wraps method and message into a {method, message} JSON object and sends its bytes to one
	/// client connection. This matches what Update's client branch decodes, where message is
	/// already a JSON string. Send errors are only logged.
	/// </summary>
	public override void SendMessageToClient(int clientHostId, int clientConnectionId, int channelId, string method, string message)
	{
		byte error;

		var dcts = new Dictionary<string, object> (){
			{"method", method},
			{"message", message}
		};
		string data = MiniJSON.Json.Serialize (dcts);


		byte[] buffer = StringUtils.GetBytes (data);
		NetworkTransport.Send (clientHostId, clientConnectionId, channelId, buffer, buffer.Length, out error);

		if (error != (byte)NetworkError.Ok)
		{
			NetworkError nerror = (NetworkError)error;
			Debug.Log("FenviNor: SendMessageToClient Error " +nerror.ToString());
		}

	}

	/// <summary>
	/// A host hands the JSON straight to its own local server without using the transport. A client
	/// nests the table under method GotMessageForServer, the shape Update's host branch expects,
	/// and sends it on its reliable channel.
	/// </summary>
	void SendMessageToServer(Hashtable message)
	{
		if (_localServer)
		{
			_localServer.GotMessageFromClient (MiniJSON.Json.Serialize(message));
		}
		else
		{
			byte error;

			Hashtable messageToServer = new Hashtable();

			messageToServer.Add("method","GotMessageForServer");
			messageToServer.Add("message",message);

			string data = MiniJSON.Json.Serialize (messageToServer);


			byte[] buffer = StringUtils.GetBytes (data);
			NetworkTransport.Send (_myHostId, _myConnectionId, _channelReliable, buffer, buffer.Length, out error);


			if (error != (byte)NetworkError.Ok) 
			{
				NetworkError nerror = (NetworkError)error;
				Debug.Log ("FenviNor: Error sending message to server " + nerror.ToString ());
			}

		}
	}

	/// <summary>
	/// Marks this peer as host and fills seat 0 with the local player, so Start must already have
	/// allocated userInfos. With Bluetooth on, it starts the server and goes to the host scene now
	/// if already discoverable, or after a 180 second discoverability request succeeds. Otherwise
	/// it stores Server and resumes in OnBluetoothAdapterEnabled.
	/// </summary>
	public override void becomeAServer()
	{
		Debug.Log ("Become a server");
		isMultiPeerServer = true;

		userInfos [0].alias = LocalMultiPlayer.getLocalPeerName();
		userInfos [0].connected = true;
		userInfos [0].isBot = false;
		userInfos [0].sprite = userAvatar;
		userInfos [0].score = 0;
		userInfos [0].played = 0;




		if (AndroidBluetoothMultiplayer.GetIsBluetoothEnabled()) 
		{
			// We must disconnect from previous UNET server (if we're been one)
			Network.Disconnect();
			// This is where the magic happens :)
			AndroidBluetoothMultiplayer.StartServer(kPort);
			// We need to always request discoverability so
			// clients could discover us and connect
			if (AndroidBluetoothMultiplayer.GetIsDiscoverable()) 
			{
				GoToGamePlayScene();
			} 
			else 
			{
				AndroidBluetoothMultiplayer.RequestEnableDiscoverability(180);
			}
		} 
		else 
		{
			_desiredMode = BluetoothMultiplayerMode.Server;
			AndroidBluetoothMultiplayer.RequestEnableBluetooth();
		}


	}

	public override void becomeAClient()
	{
		// The device chosen in the picker arrives in OnBluetoothDevicePicked.
		Debug.Log ("Become a client");


		// If plugin is already initialized, do all stuff right away,
		// else set desired mode and do it in "Adapter Enabled" callback
		if (AndroidBluetoothMultiplayer.GetIsBluetoothEnabled()) 
		{
			// Disconnect from UNET server (if we were one)
			Network.Disconnect();
			// Show a blocking native server picking dialog
			AndroidBluetoothMultiplayer.ShowDeviceList(false);
		} 
		else 
		{
			_desiredMode = BluetoothMultiplayerMode.Client;
			// Show a blocking native Bluetooth enabling dialog
			AndroidBluetoothMultiplayer.RequestEnableBluetooth();
		}
	}


	public override void GotOperationResponse(string param)
	{
		HandleOperationResponse (param);
	}

	/// <summary>
	/// responseType picks the handling: a join response updates the seats and may change scenes,
	/// and a move response needs nothing here. Every response is then passed on to the operation
	/// handlers.
	/// </summary>
	void HandleOperationResponse(string param)
	{
		Debug.Log ("Multi peer client got multi response = " + param);
		IDictionary response = (IDictionary)MiniJSON.Json.Deserialize (param);
		switch (System.Convert.ToByte(response ["responseType"])) {

		case (byte)Big2Enum.Big2OpCode.JoinTableOperation:
			JoinTableResult (response);
			break;
		case (byte)Big2Enum.Big2OpCode.SendMoveOp:
			break;
		}
		OnOperation (response);
	}

	public override void GotMultiEvent(string param)
	{
		HandleMultiEvent (param);

	}
	public override void FillTableWithBots()
	{
		
		// Needs _localServer, so only a host can use it. Once bots fill the empty seats, Bluetooth
		// stops listening for new clients.
		_localServer.FillTableWithBots ();
		AndroidBluetoothMultiplayer.StopListening ();
	}

	void GoToGamePlayScene()
	{
		SceneManager.LoadScene ("04HostMultiGamePlay4");

	}

	#region Bluetooth Event Callbacks

	/// <summary>
	/// Listening on Bluetooth is the signal to open the transport host that clients will reach.
	/// </summary>
	private void OnBluetoothListeningStarted() 
	{
		Debug.Log("Event - ListeningStarted");
		InitializeServer ();
	}

	private void OnBluetoothListeningStopped() 
	{
		Debug.Log("Event - ListeningStopped");
	}

	private void OnBluetoothDevicePicked(BluetoothDevice device) 
	{
		Debug.Log("Event - DevicePicked: ");
		// On success the flow continues in OnBluetoothConnectedToServer; a failure is only logged.
		AndroidBluetoothMultiplayer.Connect(device.Address, kPort);
	}

	#region ClientProvider
	private void OnBluetoothClientDisconnected(BluetoothDevice device) 
	{
		Debug.Log("Event - ClientDisconnected: ");
	}

	private void OnBluetoothClientConnected(BluetoothDevice device) 
	{
		Debug.Log("Event - ClientConnected: ");
	}
	#endregion

	#region ClientProvider
	private void OnBluetoothDisconnectedFromServer(BluetoothDevice device) 
	{
		Debug.Log("Event - DisconnectedFromServer: ");
		Network.Disconnect();
	}

	private void OnBluetoothConnectionToServerFailed(BluetoothDevice device) 
	{
		Debug.Log("Event - ConnectionToServerFailed: ");
	}

	private void OnBluetoothConnectedToServer(BluetoothDevice device) 
	{
		Debug.Log("Event - ConnectedToServer: ");
		// The transport connection opens only after the Bluetooth link exists.
		ConnectToServer ();
	}
	#endregion

	#region AdapterProvider
	private void OnBluetoothAdapterDisabled() 
	{
		Debug.Log("Event - AdapterDisabled");
	}

	private void OnBluetoothAdapterEnableFailed() 
	{
		Debug.Log("Event - AdapterEnableFailed");
	}

	/// <summary>
	/// Resumes the role stored by becomeAServer or becomeAClient and repeats their Bluetooth-on
	/// steps. It then resets _desiredMode to None, so a later enable with no request pending does
	/// nothing.
	/// </summary>
	private void OnBluetoothAdapterEnabled() 
	{
		Debug.Log("Event - AdapterEnabled");


		switch (_desiredMode)
		{
		case BluetoothMultiplayerMode.Server:
			// Disconnect from previous UNET server
			Network.Disconnect();
			// Start session
			AndroidBluetoothMultiplayer.StartServer(kPort);
			// We need to always request discoverability so
			// clients could discover us and connect
			if (AndroidBluetoothMultiplayer.GetIsDiscoverable()) 
			{
				GoToGamePlayScene();
			} 
			else 
			{
				AndroidBluetoothMultiplayer.RequestEnableDiscoverability(180);
			}


			break;
		case BluetoothMultiplayerMode.Client:
			// Disconnect from previous UNET server
			Network.Disconnect();
			// Show blocking device picking list.
			AndroidBluetoothMultiplayer.ShowDeviceList(false);
			break;
		}
		// Clear mode
		_desiredMode = BluetoothMultiplayerMode.None;
	}
	#endregion

	#region DiscoverabilityProvider
	private void OnBluetoothDiscoverabilityEnableFailed() 
	{
		Debug.Log("Event - DiscoverabilityEnableFailed");
	}

	private void OnBluetoothDiscoverabilityEnabled(int discoverabilityDuration) 
	{
		Debug.Log(string.Format("Event - DiscoverabilityEnabled: {0} seconds", discoverabilityDuration));

		// Granting discoverability moves a host that was waiting on RequestEnableDiscoverability
		// into the gameplay scene.
		GoToGamePlayScene ();
	}
	#endregion

	#endregion

	/// <summary>
	/// eventType picks the handling: Join and Leave update the seats, and a ping refreshes
	/// _lastPing for RepeatingFunction's timeout. Every event, including other types, then goes to
	/// the event listeners.
	/// </summary>
	void HandleMultiEvent(string param)
	{
		Debug.Log ("Multi peer client got multi event = " + param);

		IDictionary response = (IDictionary)MiniJSON.Json.Deserialize (param);
		switch (System.Convert.ToByte(response["eventType"])) {
		case EventCode.Join:
			JoinTableEvent (response);
			break;
		case EventCode.Leave:
			LeaveTableEvent (response);
			break;
		case (byte)Big2Enum.Big2ServerEventCodes.PingEvent:
			{
				_lastPing = DateTime.UtcNow;
				Debug.Log("The client got a ping event " + _lastPing);
			}
			break;
		}
		OnEvent (response);
	}

	/// <summary>
	/// Shows the server's reason in an alert, returns to the menu and destroys this peer.
	/// </summary>
	void JoinTableFailed(String reason)
	{
		Debug.LogError ("Join local table failed!!!");
		AlertPanel.Instance().addAlert ("Alert.JoinLocalTableFailed", reason, new string[]{"Alert.OK"});
		SceneManager.LoadScene ("02Menu2_02");
		Destroy (gameObject);
	}

	public override void SendMove(int[] cards, int position)
	{
		// The seat sent is the position argument, not _tablePosition.
		Hashtable message = new Hashtable();

		message.Add ("eventType", (byte)Big2Enum.Big2CustomEventCodes.SendMoveEvent);
		message.Add ("seat", position);
		message.Add ("cards", cards);

		SendMessageToServer (message);
	}

	//HOST ONLY
	public override void NextGame(int[] pregameItems)
	{

		// pregameItems is not included; only the event type and this peer's seat are sent.
		Debug.Log ("Sending Next Game!");
		Hashtable message = new Hashtable();

		message.Add ("eventType", (byte)Big2Enum.Big2CustomEventCodes.NextGameEvent);
		message.Add ("seat", _tablePosition);

		SendMessageToServer (message);
	}

	void GotMessageForServer(string param)
	{
		HandleMessageForServer (param);
	}

	/// <summary>
	/// Only a peer with a local server acts on client messages; on a client this does nothing.
	/// </summary>
	void HandleMessageForServer(string param)
	{
		if (_localServer) {
			_localServer.GotMessageFromClient (param);
		}
	}

	/// <summary>
	/// On success, records the seat and rebuilds all four seats from the connected and names lists,
	/// each of which needs at least 4 entries, then loads the joining scene. For example, connected
	/// [true, true, false, false] seats named players at 0 and 1 and marks 2 and 3 empty.
	/// </summary>
	void JoinTableResult(IDictionary message)
	{
		if (!((bool)message ["result"])) 
		{
			JoinTableFailed ((string)message ["reason"]);
		}
		else 
		{
			// A successful join also restarts the ping timer, so the 30 second timeout counts from
			// the moment of joining.
			_tablePosition = System.Convert.ToInt32 (message ["seat"]);
			_lastPing = DateTime.UtcNow;

			Debug.Log ("blah " + message ["connected"]);
			Debug.Log ("blah " + message ["connected"].GetType ());
			IList playersConnected = (IList)message ["connected"]; 
			IList listOfNames = (IList)message ["names"];

			Debug.Log ("well???? " + listOfNames [0].GetType ());

			for (int x = 0; x < 4; x++) 
			{
				userInfos [x] = new UserInfo ();
				if ((bool)playersConnected[x] ) 
				{
					userInfos [x].connected = true;
					userInfos [x].isBot = false;
					userInfos [x].alias = (string)listOfNames [x];
					userInfos [x].sprite = userAvatar;
					Debug.Log ("user @ " + x + " is connected " + userInfos [ x ].alias);
				}
				else
				{
					userInfos [x].connected = false;
				}

			}
			SceneManager.LoadScene ("04JoinMultiGamePlay4");
		}
	}
		
	/// <summary>
	/// Seats outside the four-entry array are logged and ignored. A bot gets botAvatars 0 or 1,
	/// since integer Random.Range excludes its upper bound, and the alias comes from peerId.
	/// </summary>
	void JoinTableEvent(IDictionary message)
	{
		Debug.Log ("Multi peer client join table event " + message);
		int tablePosition = System.Convert.ToInt32(message["seat"]);
		if (tablePosition < 0 || tablePosition >= userInfos.Length) {
			Debug.LogError ("Join table event with invalid seat " + tablePosition);
			return;
		}
		userInfos [tablePosition].connected = true;

		userInfos [tablePosition].isBot = System.Convert.ToBoolean(message ["isBot"]);
		if (userInfos [tablePosition].isBot) {
			userInfos [tablePosition].sprite = botAvatars [UnityEngine.Random.Range (0, 2)];
		} else {
			userInfos [tablePosition].sprite = userAvatar;
		}
		userInfos [tablePosition].alias = (string)message ["peerId"];
		userInfos [tablePosition].score = 0;
		userInfos [tablePosition].played = 0;

	}

	/// <summary>
	/// A leave naming this peer's own seat means the host dropped it. Any other valid seat is
	/// cleared, but that still ends the game and returns to the menu.
	/// </summary>
	void LeaveTableEvent(IDictionary message)
	{
		Debug.Log ("Multi peer client leave table event " + message);
		int tablePosition = System.Convert.ToInt32(message["seat"]);


		//i was the one who has left the net
		if (tablePosition == _tablePosition) {
			Debug.LogError ("The server said i left?!!!");
			AlertPanel.Instance().addAlert ("Alert.ServerDisconnected", string.Empty, new string[]{"Alert.OK"});
			SceneManager.LoadScene ("02Menu2_02");
			Destroy (gameObject);
			return;
		}

		if (tablePosition < 0 || tablePosition >= userInfos.Length) {
			Debug.LogError ("Leave table event with invalid seat " + tablePosition);
			return;
		}

		userInfos [tablePosition].connected = false;
		userInfos [tablePosition].isBot = false;
		userInfos [tablePosition].alias = string.Empty;
		userInfos [tablePosition].score = 0;
		userInfos [tablePosition].played = 0;


		AlertPanel.Instance().addAlert ("Alert.APlayerDisconnected", string.Empty, new string[]{"Alert.OK"});
		SceneManager.LoadScene ("02Menu2_02");
		Destroy (gameObject);
		return;
	}

}
