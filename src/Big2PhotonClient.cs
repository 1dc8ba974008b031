/*
 * Wraps a Photon load-balancing client in a Unity component that lives across scenes, drives
 * login, lobby, table and gameplay requests, and turns the client's callbacks into an app-level
 * state machine. Start creates the client and hooks OnClientStateChanged, OnEvent and
 * OnOperationResponse to it, and Update pumps the client, which is when those callbacks arrive.
 * Request methods usually set a pending state before sending an operation, and the matching
 * Handle...Response method moves the state forward or back when the reply comes. Seating is kept
 * in two linked structures: actorInfos maps actor numbers to UserInfo objects, and userinfos holds
 * four seat slots that point at those same objects, filled from the room's "player1" to "player4"
 * properties. Other components subscribe to the C# events to hear about state, events, operation
 * replies, images and seat changes.
 */
using UnityEngine ;
using System ;
using System.Collections ;
using System.Collections.Generic ;
using System.Text ;
using ExitGames.Client.Photon ;
using ExitGames.Client.Photon.LoadBalancing ;
using UnityEngine.Networking ;
using Facebook.Unity ;
using UnityEngine.SceneManagement ;
using UnityEngine.UI ;
using System.IO ;
using Hashtable = ExitGames.Client.Photon.Hashtable ;


/// <summary>
/// Start stores the component in a static field and calls DontDestroyOnLoad, so one instance keeps
/// its login and table data while the state setter and login handler load other scenes.
/// </summary>
public class Big2PhotonClient : MonoBehaviour
{

	/// <summary>
	/// Created in Start, and nearly every method dereferences it, so calling them before Start has
	/// run throws a NullReferenceException.
	/// </summary>
	protected Big2LoadBalancingClient _lbClient;
	/// <summary>
	/// Passed to the client constructor and also used to build http headshot URLs for the local
	/// user and for other actors.
	/// </summary>
	public string ServerIP = "localhost";
	public string ServerPort = "5055"; 
	private string ServerAddress = string.Empty;
	protected string ServerApplication = "Big2Server";

	/// <summary>
	/// Minimum gap in milliseconds between UpdateLoop calls. For example, with 100 and a pump at
	/// tick 5000, the next pump happens on the first frame after tick 5100.
	/// </summary>
	public int SendIntervalMs = 100;
	private int NextSendTickCount = Environment.TickCount ;
	public string _username = string.Empty;
	public string _password = string.Empty;
	/// <summary>
	/// Seconds RetryRejoin waits before it sends the next rejoin request.
	/// </summary>
	private int RetryRejoinInterval = 2 ;
	/// <summary>
	/// RejoinTable sets this to 10, and each rejoin-failed reply takes one away before retrying.
	/// That allows 10 retries after the first attempt, 11 requests in all, with about 20 seconds of
	/// waiting before the error alert shows.
	/// </summary>
	private int RetryRejoinCount = 0 ;
	/// <summary>
	/// True from RejoinTable until a join succeeds, a non-rejoin error arrives, or the retry budget
	/// runs out.
	/// </summary>
	public bool TryingRejoin ;

	public TopBarScript _topbar ; 
	public AlertPanel _alertPanel ;
	public ServerCountDownScript _serverCountDownScript;

	/// <summary>
	/// IsLoggedIn treats LoggedIn and every value after it, LoggingOut included, as logged in. A
	/// new value must also be added to that switch, or it counts as logged out and can trigger the
	/// menu redirect in the state setter.
	/// </summary>
	public enum Big2ClientState : byte {
		Disconnected = 0 ,
		Disconnecting,
		Connected ,
		LoggingIn, 
		LoggedIn ,
		EnteringRoom,
		InRoom,
		LeavingRoom ,
		EnteringTable, 
		LookingAtTable, 
		InTable, 
		LeavingTable , 
		LoggingOut
	}
	public static class Big2OperationCode { public const byte ChangeUsername = 0x67 ; }

	// State change handling
	public event StateChangeHandler _stateChangeHandler;
	/// <summary>
	/// Saved by Logout so that HandleLogoutResponse can restore it when a logout reply reports
	/// failure.
	/// </summary>
	private Big2ClientState _prevState ;
	private Big2ClientState _state ;
	/// <summary>
	/// Every assignment runs the side effects below, even when the value does not change. Listeners
	/// get the new state, and a logged-out state reached during online play loads the menu scene.
	/// </summary>
	public Big2ClientState state {
		get { return _state ;  } 
		set { 
			_state = value ;
			_forShow = _state ;
			// Raise event 
			if ( _stateChangeHandler != null ) {
				// Listeners run before the scene check, so they see the new state even when the
				// scene is about to change.
				_stateChangeHandler( _state ) ;
			}

			// Custom handling
			if ( !IsLoggedIn() && IsOnlineGameplay() ) {
				// Fires only when the new state is Disconnected, Disconnecting, Connected or
				// LoggingIn and the active scene's build index is 6, 7 or 8.
				Debug.Log ("We are going top Menu because state changed to not login");
				SceneManager.LoadScene ("02Menu2_02") ;
			} 
		}
	}

	public Big2ClientState _forShow ; // DEbug helper 

	// Debug handling
	public bool DebugOutputToConsole = false;
	private static Big2PhotonClient instance = null ;
	/// <summary>
	/// Set by Login and read by HandleLoginResponse, which copies the name into _username and
	/// writes both values to preferences after an e-mail login succeeds.
	/// </summary>
	private string sentUsername ;
	private string sentPassword ;

	/// <summary>
	/// Collects every DebugReturn message for the life of the component, and DebugOutput returns
	/// the whole text.
	/// </summary>
	private StringBuilder DebugBuffer = new StringBuilder();
	public event EventHandler _eventHandler;
	public event OperationHandler _operationHandler ;

	public Sprite _defaultSprite ;

	// User Info
	public string _imageURL ;
	public Sprite _imageSprite;
	public string _uid ; 
	public string _alias ;
	private int _points ;
	public int _score;
	public int _played;
	public int _gamesWon;
	public int _playedSince30;
	public int _currentStreak;
	public int _longestStreak;
	public bool _activated;
	public bool _facebook;
	public bool _anonymous ;
	public string _table;
	public string _jwtToken ;
	/// <summary>
	/// Four seat slots, where index i is the room property "player(i+1)". Null means an empty seat.
	/// Each non-null slot is the same object as the actorInfos entry for that seat's actor, so
	/// updates made through either one show in both. Start creates the array, and every successful
	/// table join replaces it.
	/// </summary>
	public UserInfo []userinfos;
	/// <summary>
	/// Built in Start with uid "0" and the serverSprite image.
	/// </summary>
	public UserInfo serverUserInfo ;
	public Sprite serverSprite;

	/// <summary>
	/// Game snapshot used to restore play. GameStateEvent fills it, and so does the rejoin game
	/// state in a mid-game join response. loadGame tells readers it holds data, and a fresh join
	/// that is not mid-game clears that flag.
	/// </summary>
	public struct RemoteGameState {
		public bool loadGame ;
		public int []scores ;
		public int round ;
		public bool inGame ;
		public int lastWinner ;
		public int []hand;
		public int turn ;
		public int[] cardsLeft;
		public int consecutivePass;
		public int[] moveToBeat  ;
	} ;

	public RemoteGameState _remoteGameState;
	public string OfflineReason = string.Empty;
	public event AliasChangedHandler  _aliasHandler ;
	public event UserInfoImageHandler _userInfoImageHandler ;
	public event ImageDownloadHandler _imageHandler;

	/// <summary>
	/// Keyed by Photon actor number. It is cleared on each successful table join, and an entry is
	/// removed only when an actor leaves without being marked inactive.
	/// </summary>
	public Dictionary<int,UserInfo> actorInfos = new Dictionary<int,UserInfo>() ;
	/// <summary>
	/// The local player's zero-based seat, or -1 when unseated. It is set only while it is still
	/// -1, the first time the local actor number shows up under a player key. Disconnect, kick-out,
	/// leave-table and logout reset it to -1.
	/// </summary>
	public int _tablePosition = -1;

	public List<ChatMessageObject> chatMessages = new List<ChatMessageObject>(); //For storing chat messages

	public string debugMessage = string.Empty; 

	public event PositionChangedHandler _positionChangedHandler;

	void Start() {
		instance = this;
		userinfos = new UserInfo[4];
		serverUserInfo = new UserInfo () ;
		serverUserInfo.uid = "0" ;
		serverUserInfo.alias = "Alrilio Server" ;
		serverUserInfo.sprite = serverSprite ;

		// All three callbacks are hooked once here, so every server reply and event passes through
		// this component before reaching any listener events.
		_lbClient = new Big2LoadBalancingClient(this.ServerIP, this.ServerPort); 
		_lbClient.OnStateChangeAction += OnClientStateChanged;
		_lbClient.OnEventAction += OnEvent;
		_lbClient.OnOpResponseAction += OnOperationResponse;
		DontDestroyOnLoad (gameObject);
	}

	/// <summary>
	/// Returns null until some instance has run Start.
	/// </summary>
	static public Big2PhotonClient Instance() {
		return instance ;
	}

	public Dictionary<string, RoomInfo> getRoomInfoList() {
		return _lbClient.RoomInfoList; 
	}

	public Room GetCurrentRoom() {
		return _lbClient.CurrentRoom ;
	}

	/// <summary>
	/// Sends nothing when the client is not connected. Otherwise the client's Disconnected state
	/// later reaches OnClientStateChanged, which clears the seat and chat.
	/// </summary>
	public void Disconnect() {
		if ( _lbClient.IsConnected ) {
			Debug.Log ("I am calling disconnect!!!!!");
			_lbClient.Disconnect();
		}
	}

	/// <summary>
	/// LoggingOut counts as logged in so that the intermediate state set by Logout does not trigger
	/// the menu redirect. Values outside the enum fall to default and count as logged out.
	/// </summary>
	public bool IsLoggedIn() {
		switch ( _state ) {
		case Big2ClientState.Disconnected: return false;
		case Big2ClientState.Disconnecting: return false ;
		case Big2ClientState.Connected: return false ;
		case Big2ClientState.LoggingIn: return false ;
		case Big2ClientState.LoggedIn: return true ;
		case Big2ClientState.EnteringRoom: return true ;
		case Big2ClientState.InRoom: return true ;
		case Big2ClientState.LeavingRoom: return true ;
		case Big2ClientState.LookingAtTable: return true  ;
		case Big2ClientState.EnteringTable: return true ;
		case Big2ClientState.InTable: return true  ;
		case Big2ClientState.LeavingTable: return true  ;
		case Big2ClientState.LoggingOut: return true  ;
		default: return false ;
		}
	}

	/// <summary>
	/// True only for build indexes 6 through 8 inclusive. The state setter uses it to decide
	/// whether losing the login must leave the current scene.
	/// </summary>
	public bool IsOnlineGameplay() {
		int scene = SceneManager.GetActiveScene ().buildIndex ;
		return (scene >= 6 && scene <= 8 );
	}

	public virtual void OnApplicationQuit()
	{
		this.Disconnect();
	}

	public int Points {
		get { return _points ; } 
		set { _points = value ; } 
	}

	/// <summary>
	/// Pumping the client here is what delivers every callback, so the callbacks and the state
	/// changes they cause happen inside Update.
	/// </summary>
	void Update()
	{
		if (Environment.TickCount > NextSendTickCount)
		{
			_lbClient.UpdateLoop();
			NextSendTickCount = Environment.TickCount + SendIntervalMs;
		}
	}

	#region Message Handling

	/// <summary>
	/// The level is dropped, and every message takes the same path into the buffer and log.
	/// </summary>
	public void DebugReturn(DebugLevel level, string message)
	{
		this.DebugReturn(message);
	}

	public void DebugReturn(string message)
	{
		this.DebugBuffer.AppendLine(message);

		AlrilioLog.LogDebug( message );
	}

	public string DebugOutput {
		get { return (DebugBuffer.ToString ()) ; }
	}

	/// <summary>
	/// Runs the internal handler for the operation code first, then passes every response, handled
	/// or not, to _operationHandler. Listeners therefore see the state and fields already updated.
	/// </summary>
	public virtual void OnOperationResponse(OperationResponse operationResponse)
	{
		Debug.Log( string.Format( "OnOperationResponse: {0}", operationResponse.ToString() ) ) ;
		DebugReturn( string.Format( "OnOperationResponse: {0}", operationResponse.ToString() ) ) ;
		switch ( operationResponse.OperationCode ) {
		// Authenticate replies without a Data parameter are skipped here, and only the one
		// carrying user data runs the login handler.
		case (byte) OperationCode.Authenticate: if ( operationResponse.Parameters.ContainsKey( (byte) ParameterCode.Data ) ) {
				DebugReturn("Login response");
				if ( _alertPanel ) { _alertPanel.hideSpinner () ; }
				this.HandleLoginResponse(operationResponse);
			}
			break;
		case (byte) OperationCode.JoinLobby : Debug.Log ("Joined Lobby"); break ;
		// A create or join reply that carries an Address comes from the master server and points
		// to the game server. Only the game server's reply, which has no Address, counts as the
		// actual table join.
		case (byte) OperationCode.CreateGame: if ( !operationResponse.Parameters.ContainsKey( (byte) ParameterCode.Address ) ) {
				this.HandleJoinTableResponse(operationResponse);
			}
			break;
		case (byte) OperationCode.JoinGame: if ( !operationResponse.Parameters.ContainsKey( (byte) ParameterCode.Address ) ) {
				this.HandleJoinTableResponse(operationResponse);
			}
			break;
		case (byte) OperationCode.Leave: 
			this.HandleLeaveTableResponse(operationResponse);
			break;
		// Anonymous logins reuse the regular login handler, so they fill the same user fields and
		// lead to the same lobby scene.
		case (byte) Big2Enum.Big2OpCode.AnonymousLoginOp:
			DebugReturn("anonymous login response");
			_alertPanel.hideSpinner () ;
			this.HandleLoginResponse(operationResponse);
			break;
		case (byte) Big2Enum.Big2OpCode.LeaveTableOp:
			DebugReturn("Leavetable response");
			this.HandleLeaveTableResponse(operationResponse);
			break;
		case (byte) Big2Enum.Big2OpCode.LeaveRoomOp:
			DebugReturn("LeaveRoom response");
			this.HandleLeaveRoomResponse(operationResponse);
			break;
		case (byte) Big2Enum.Big2OpCode.LogoutOp:
			DebugReturn("Logout response");
			this.HandleLogoutResponse(operationResponse); 
			break;
		// Nothing changes locally on a move reply. Listeners get it through _operationHandler.
		case (byte) Big2Enum.Big2OpCode.SendMoveOp:
			DebugReturn("Send move response");
			break;
		case (byte) Big2Enum.Big2OpCode.JoinRoomOperation:
			DebugReturn("Join room response");
			this.HandleJoinRoomResponse(operationResponse);
			break;
		default: DebugReturn( string.Format( "Unhandled Operation Result: {0}", operationResponse.OperationCode ) ) ; break;

		}
			
		if ( _operationHandler != null ) {
			_operationHandler( operationResponse ) ;
		}
	}

	/// <summary>
	/// Maps the client's connection states onto Big2ClientState. Name-server and Authenticating
	/// states leave the app state unchanged.
	/// </summary>
	public virtual void OnClientStateChanged(ClientState clientState)
	{
		DebugReturn( string.Format( "OnClientStateChanged: {0}", clientState ) ) ;
		Debug.Log( string.Format( "OnClientStateChanged: {0}", clientState ) ) ;
		switch ( clientState ) { 
		case ClientState.ConnectingToMasterserver: break ;
		case ClientState.ConnectedToMasterserver: 
			// _uid is filled only by a successful login and emptied by logout. A master-server
			// connection with a uid therefore means the user is still logged in, for example after
			// leaving a game server, and it goes straight to LoggedIn.
			if ( String.IsNullOrEmpty ( _uid ) ) {
				state = Big2ClientState.Connected ;
			} else {
				state = Big2ClientState.LoggedIn ;
			}
			break;
		case ClientState.Authenticated: state = Big2ClientState.LoggedIn ; break ;
		case ClientState.JoinedLobby: Debug.Log ("I am in room"); state = Big2ClientState.InRoom ; break ;
		// Every step between leaving the master server and joining the room collapses to
		// EnteringTable, and only Joined gives InTable.
		case ClientState.DisconnectingFromMasterserver: state = Big2ClientState.EnteringTable  ; break ;
		case ClientState.ConnectingToGameserver: state = Big2ClientState.EnteringTable ; break ;
		case ClientState.ConnectedToGameserver: state = Big2ClientState.EnteringTable  ; break ;
		case ClientState.Joining: state = Big2ClientState.EnteringTable ; break ;
		case ClientState.Joined: state = Big2ClientState.InTable; break ;
		case ClientState.DisconnectingFromGameserver: state = Big2ClientState.LeavingTable; break ;
		case ClientState.Disconnecting: state = Big2ClientState.Disconnecting ; break ;
		// The seat and chat are cleared before the state is assigned, so state listeners already
		// see the cleared values.
		case ClientState.Disconnected: _tablePosition = -1; chatMessages.Clear() ; state = Big2ClientState.Disconnected ; break ;
		case ClientState.ConnectingToNameServer: break ;
		case ClientState.ConnectedToNameServer: break ;
		case ClientState.Authenticating: break ;
		case ClientState.DisconnectingFromNameServer: break ;
		default: DebugReturn( "ClientState not handled: " + clientState ) ; break ;
		}
	}

	/// <summary>
	/// Updates seating, actor data, game snapshot and chat from room events, then passes every
	/// event to _eventHandler after that work.
	/// </summary>
	public virtual void OnEvent(EventData photonEvent)
	{
		switch (photonEvent.Code)
		{
		case (byte) EventCode.GameListUpdate:
		case (byte) EventCode.GameList:
			break;
		case (byte) EventCode.PropertiesChanged:
			Debug.Log ("properties changed!");
			// A target actor of 0 means room properties changed. Changes to a single player's
			// properties are only logged.
			int targetActor = (int)photonEvent.Parameters[(byte) ParameterCode.TargetActorNr] ;
			Hashtable propertiesThatChanged = photonEvent.Parameters[(byte)ParameterCode.Properties] as Hashtable;
			if ( targetActor == 0 ) {
				// Only player keys present in the changed set are applied, and seats whose key is
				// absent stay as they were. A positive actor number seats that actor's shared
				// UserInfo, creating an empty one if the actor is unknown. Zero or less empties
				// the seat.
				for ( int i = 0 ; i < 4 ; i++ ) {
					string key = "player" + (i+1);
					if ( propertiesThatChanged[key] != null ) {
						if ( (int) propertiesThatChanged[key] > 0 ) {
							int playerActorNr = (int) propertiesThatChanged[key] ;
							if ( actorInfos.ContainsKey( playerActorNr ) ) {
								userinfos[i] = actorInfos[playerActorNr] ;
							} else {
								actorInfos[playerActorNr] = new UserInfo() ;
								userinfos[i] = actorInfos[playerActorNr] ;
							}

							// If this is me and tableposition == -1 , then I am joining the table
							if ( (_tablePosition == -1) && (_lbClient.LocalPlayer.ID == playerActorNr ) ) {
								_tablePosition = i ;
								if ( this._positionChangedHandler != null ) {
									Debug.Log ("Calling position changed handler");
									_positionChangedHandler() ;
								}
							} 
						} else {
							userinfos[i] = null ;
						}
					}

				} 
			} else {
				Debug.Log ("Updating player properties") ;
			}
			break;
		case (byte) EventCode.Join: 
			Hashtable actorProperties = photonEvent.Parameters[(byte) ParameterCode.PlayerProperties] as Hashtable ;
			int[] actorList = (int[]) photonEvent.Parameters[(byte) ParameterCode.ActorList] ;
			int actorNr = (int) photonEvent.Parameters[(byte) ParameterCode.ActorNr] ;
			UserInfo actorInfo ;
			// The existing object is updated in place rather than replaced, so seat slots that
			// already point to it pick up the new properties.
			if ( actorInfos.ContainsKey( actorNr )) {
				actorInfo = actorInfos[actorNr] ;
				actorInfo.UpdateProperties( actorProperties, isPrivateGame() ) ;
			} else {
				actorInfo = new UserInfo( actorProperties, isPrivateGame() ) ;
				actorInfos[actorNr] = actorInfo ;
			}

			// Private tables start every joining actor at zero score and zero games played.
			if ( isPrivateGame() ) {
				actorInfo.score = 0 ;
				actorInfo.played = 0 ;
			}
			// Gives -1 when the room properties do not seat this actor yet. The actor is then only
			// in actorInfos until a room property change seats it.
			int position = getTablePositionFromActorNr ( actorNr ) ;
			if ( position != - 1 ) {
				userinfos[position] = actorInfo ;
			}
			// A returning actor that an earlier Leave marked inactive counts as connected again.
			actorInfo.disconnected = false ;


			// StartCoroutine runs the coroutine up to its first yield at once, so the actorInfos
			// lookup inside it happens now, while the entry exists.
			StartCoroutine (DownloadActorPicture(actorNr) ) ; 
			break; 
		case (byte) EventCode.Leave: 
			// An inactive leave keeps the actor's slot in the room, so the UserInfo is only
			// flagged and DropDisconnected can clear its seat later. A full leave removes the
			// actor from actorInfos, but any seat slot still points at the old object until room
			// properties or a new join change it.
			actorNr = (int) photonEvent[(byte) ParameterCode.ActorNr] ;
			bool isInactive = false ;

			if (photonEvent.Parameters.ContainsKey( (byte) ParameterCode.IsInactive )) {
				isInactive = (bool) photonEvent.Parameters[ (byte) ParameterCode.IsInactive ];
			}

			if ( isInactive ) {
				actorInfos[actorNr].disconnected = true ;
			} else {
				actorInfos.Remove( actorNr ) ;
				// When someone fully leaves a private table, the scores of everyone still listed
				// are reset.
				if ( isPrivateGame() ) {
					ResetAllActorsScore() ;
				}
			}
			break;
		case (byte) Big2Enum.Big2CustomEventCodes.KickOutEvent :
			// Drops the table name, seat and chat but leaves the state as it is, so listeners on
			// _eventHandler have to move the screen.
			_tablePosition = -1 ;
			_table = null ;
			chatMessages.Clear();
			break ;
		case (byte) Big2Enum.Big2CustomEventCodes.GameStateEvent:
			Hashtable gameState = (Hashtable) photonEvent.Parameters[(byte) Big2Enum.Big2EventParameterCodes.GameState] ;
			if ( gameState != null ) {
				_remoteGameState.loadGame = true ;
				_remoteGameState.scores = (int[]) gameState["scores"] ;
				_remoteGameState.inGame = (bool) gameState ["inGame"] ;
				_remoteGameState.lastWinner = (int) gameState ["lastWinner"] ;
				_remoteGameState.cardsLeft = (int[]) gameState ["cardsLeft"] ;
				_remoteGameState.hand = (int[]) gameState ["hand"] ;
				_remoteGameState.turn = (int) gameState ["turn"] ;
				_remoteGameState.consecutivePass = (int) gameState["consecutivePass"] ;
				_remoteGameState.moveToBeat = (int[]) gameState["moveToBeat"] ;
			}
			// A mid-game join leaves the state at EnteringTable, so this event is what moves the
			// client to InTable. The state is set even when the event carries no snapshot.
			state = Big2ClientState.InTable ;
			break ;
		case (byte) Big2Enum.Big2CustomEventCodes.SendChatMessageEvent: 
			actorNr = (int) photonEvent.Parameters[(byte)ParameterCode.ActorNr] ;
			Dictionary<byte,object> data = photonEvent.Parameters[(byte)ParameterCode.Data] as Dictionary<byte,object> ;
			string message = (string)data[(byte)Big2Enum.Big2EventParameterCodes.ChatMessage] ;
			// The sender must be in actorInfos, and the message is stored with that sender's
			// UserInfo.
			chatMessages.Add ( new ChatMessageObject( actorInfos[actorNr] , message) ) ;
			break ;
		default:  break ;
		}
		if ( this._eventHandler != null ) {
			_eventHandler( photonEvent ) ;
		}
	}

	private void ResetAllActorsScore() {
		// Changes the shared objects, so the seats referring to them show zero too.
		foreach ( KeyValuePair<int,UserInfo> entry in actorInfos ) {
			entry.Value.score = 0 ;
			entry.Value.played = 0 ;
		}
	}

	private bool IsMidGame() {
		// An absent "midgame" property, or a room without custom properties, counts as not
		// mid-game.
		if ( _lbClient.CurrentRoom.CustomProperties != null && _lbClient.CurrentRoom.CustomProperties.ContainsKey ("midgame") ) {
			return (bool) _lbClient.CurrentRoom.CustomProperties["midgame"] ;
		} else {
			return false ;
		}
	}

	public bool isPrivateGame() {
		// Reads the "private" room property that CreatePrivateTable sets. Rooms without it count
		// as public.
		if ( _lbClient.CurrentRoom.CustomProperties != null && _lbClient.CurrentRoom.CustomProperties.ContainsKey ("private") ) {
			return (bool) _lbClient.CurrentRoom.CustomProperties["private"] ;
		} else {
			return false ;
		}
	}

	public bool IsTableFull() {
		// Full only when all four seats are non-null, and a seat held by a disconnected actor
		// still counts as filled.
		for ( int i = 0 ; i < 4 ; i ++ ) {
			if ( userinfos[i] == null ) {
				return false ;
			}
		}
		return true ;
	}

	/// <summary>
	/// Empties seats whose actors an inactive Leave flagged and returns true if any seat was
	/// cleared. Those actors stay in actorInfos.
	/// </summary>
	public bool DropDisconnected() {
		bool dropped = false ;
		for ( int i = 0 ; i < 4 ; i ++ ) {
			if ( userinfos[i] != null && userinfos[i].disconnected ) {
				userinfos[i] = null ;
				dropped = true ;
			}
		}
		return dropped ;
	}
	#endregion

	/// <summary>
	/// Works only from Disconnected. With a saved name and password it goes through Login.
	/// Otherwise it requests an anonymous login without setting LoggingIn or showing the spinner,
	/// so the state follows the client callbacks.
	/// </summary>
	public void LoginWithSavedCredentials() {
		if ( state == Big2ClientState.Disconnected ) {
			string username = PreferenceHelper.GetUsername() ; 
			string password = PreferenceHelper.GetPassword() ;
			if ( username.Length > 0 && password.Length > 0 ) {
				Login (username,password);
			} else {
				sentPassword = string.Empty ;
				_lbClient.LoginAnonymously() ;
			}
		} else if ( state == Big2ClientState.LoggedIn ) {
			Debug.LogError ("Already logged in") ;
		} else {
			Debug.LogError ("Unhandled state = " + state) ;
		}
	}

	public void AnonymousLogin() {
		// Allowed only before a login. The state becomes LoggingIn first, which is still a
		// logged-out value.
		if ( state == Big2ClientState.Disconnected || state == Big2ClientState.Connected ) {
			state = Big2ClientState.LoggingIn ;
			_lbClient.LoginAnonymously ();
			if ( _alertPanel ) {
				_alertPanel.showSpinner() ;
			}
		} else if ( state == Big2ClientState.LoggedIn ) {
			Debug.LogError ("Already logged in") ;
		} else {
			Debug.LogError ("Unhandled state = " + state) ;
		}
	}

	public void Login(string username, string password) {
		// Since && binds tighter than ||, this accepts Disconnected, Connected, or an anonymous
		// user who is already logged in, so an anonymous account can sign in with e-mail
		// credentials.
		if ( state == Big2ClientState.Disconnected || state == Big2ClientState.Connected || _anonymous && IsLoggedIn() ) {
			state = Big2ClientState.LoggingIn ;
			_username = username ;
			_password = password ;
			// The password is passed through HelperScript.md5 for the request, while the value as
			// given is kept in _password and sentPassword for the preferences written on success.
			_lbClient.LoginWithUsernameAndPassword(username, HelperScript.md5 ( password )) ;
			sentUsername = username ;
			sentPassword = password ;
			if ( _alertPanel  ) {
				_alertPanel.showSpinner () ;
			}
		} else if ( state == Big2ClientState.LoggedIn ) {
			Debug.LogError ("Already logged in") ;
		} else {
			Debug.LogError ("Unhandled state = " + state) ;
		}
	}

	/// <summary>
	/// Accepted in the same states as an anonymous login, and the reply arrives through the
	/// client's authentication flow.
	/// </summary>
	public void FBLogin(string accessToken) {
		if ( state == Big2ClientState.Disconnected || state == Big2ClientState.Connected ) {
			Debug.Log ("fb access token received");
			state = Big2ClientState.LoggingIn ;
			_lbClient.LoginWithFB(accessToken);
			_alertPanel.showSpinner () ;
		} else if ( state == Big2ClientState.LoggedIn ) {
			Debug.LogError ("Already logged in") ;
		} else {
			Debug.LogError ("Unhandled state = " + state) ;
		}
	}

	public void Logout() {
		// The state before logout is saved so a failed logout can go back to it. LoggingOut counts
		// as logged in, so no scene change happens yet.
		this._prevState = this.state ;
		state = Big2ClientState.LoggingOut ;
		if ( FB.IsLoggedIn ) {
			FB.LogOut();
		}

		// The server has no logout operation: the disconnect is the logout, and its clean-up follows here
		_lbClient.Disconnect() ;
		// The built response has the default ReturnCode of 0 and OpResult true, so the handler
		// always runs its success branch here, whatever the disconnect does.
		HandleLogoutResponse ( new OperationResponse { Parameters = new Dictionary<byte,object> { { (byte) Big2Enum.Big2ResponseParams.OpResult, true } } } ) ;
	}

	/// <summary>
	/// Only a zero return code with a Data dictionary changes anything. It fills the user fields,
	/// publishes the player properties, updates the top bar, saves e-mail credentials, sets
	/// LoggedIn and loads the lobby scene.
	/// </summary>
	private void HandleLoginResponse(OperationResponse operationResponse) {
		if (operationResponse.ReturnCode == 0) {
			Debug.Log (operationResponse.ToString () ) ;
			_uid = _lbClient.UserId ;
			_alias = _lbClient.NickName ;
			Dictionary<string,object> contents = operationResponse[ParameterCode.Data] as Dictionary<string,object>;
			if ( contents != null ) { 
				// A copy without the token is what gets logged. The token itself is still read
				// from the original dictionary below.
				Dictionary<string,object> loggedContents = new Dictionary<string,object>( contents ) ;
				loggedContents.Remove( "JWTToken" ) ;
				Debug.Log(AlrilioLog.expandDictionary( loggedContents) );
				_username = sentUsername ;
				_activated = Convert.ToBoolean(contents["activated"]) ;
				_points = Convert.ToInt32 (contents ["points"] ) ;
				_score = Convert.ToInt32 (contents ["score"] ) ;
				_played = Convert.ToInt32 (contents ["played"] ) ;
				_gamesWon = Convert.ToInt32 (contents ["gameswon"] ) ;
				_playedSince30 = Convert.ToInt32 (contents ["playedsince30"] ) ;
				_currentStreak = Convert.ToInt32 (contents ["activestreak"] ) ;
				_longestStreak = Convert.ToInt32 (contents ["winstreak"] ) ;
				_facebook = Convert.ToBoolean (contents["isfb"] ) ;
				_table = (string) contents [ "gameTable" ] ;
				_jwtToken = (string) contents [ "JWTToken" ] ;

				// For Facebook users "image" holds a URL. For others it is a flag, and when it is
				// true the URL is built from ServerIP and the uid. Without an image, the default
				// sprite is set and _imageHandler runs right away.
				if ( _facebook ) {
					_imageURL = Convert.ToString( contents["image"] ) ;
					StartCoroutine ( DownloadPicture() ) ;
				} else {
					bool hasImage = Convert.ToBoolean( contents["image"] );
					if ( hasImage ) {
						_imageURL = "http://" + ServerIP + "/upload/headshots/" + _uid + "/image.png";
						StartCoroutine ( DownloadPicture() ) ;
					} else {
						_imageSprite = _defaultSprite ;
						if ( this._imageHandler != null ) {
							_imageHandler() ;
						}
					}
				}
				_anonymous = Convert.ToBoolean (contents ["anonymous"]) ;

				// Get itemcodes
				object[] itemcodeArray = (object[]) contents ["iteminventory"] ;
				int[] itemcodes = new int[itemcodeArray.Length] ;
				for ( int i = 0 ; i < itemcodeArray.Length ; i ++ ) {
					itemcodes[i] = Convert.ToInt32 (itemcodeArray[i] ) ;
				}
				ItemManager.Instance ().Initialize ( itemcodes ) ;

				// Set user customproperties
				Hashtable score = new Hashtable ();
				score ["score"] = _score ;
				score ["uid"] = _uid ;
				score ["played"] = _played ;
				score ["image"] = _imageURL ;
				score ["currentStreak"] = _currentStreak ;
				score ["loginType"] = _facebook ? 1 : 0; 
				score [ "itemsInventory" ] = itemcodes ;

				_lbClient.LocalPlayer.SetCustomProperties ( score, null, null) ;

				_topbar.UpdateScoreAndRounds ( _score, _played, _currentStreak ) ;
				_topbar.UpdatePoints( _points ) ;

				// Set preference to store username and password, which only an e-mail login sent
				if ( !_anonymous && !_facebook ) {
					PreferenceHelper.SaveUsername ( sentUsername ) ;
					PreferenceHelper.SavePassword ( sentPassword ) ;
				}
				state = Big2ClientState.LoggedIn ;
				SceneManager.LoadScene("03OnlineLobby");
			}
		} else {
			Debug.Log ("Login error " + operationResponse.DebugMessage ) ;
			Debug.Log ( operationResponse.DebugMessage ) ;
		}
	}

	/// <summary>
	/// Publishes only the three stats. Photon merges custom properties by key, so uid, image and
	/// the other keys set at login stay as they are.
	/// </summary>
	public void UpdateMyCustomProperties() {
		// Set user customproperties
		Hashtable score = new Hashtable ();
		score ["score"] = _score ;
		score ["played"] = _played ;
		score ["currentStreak"] = _currentStreak ;
		_lbClient.LocalPlayer.SetCustomProperties ( score, null, null) ;
	}

	/// <summary>
	/// On success, setting the state to Disconnected comes before the user fields are cleared, so
	/// state listeners still see the old user data. That assignment can also load the menu scene
	/// during online play.
	/// </summary>
	private void HandleLogoutResponse(OperationResponse operationResponse) {
		if (operationResponse.ReturnCode == 0) {
			AlrilioLog.LogDebug ( operationResponse.ToStringFull () ) ;
			bool logoutIsFine = (bool) operationResponse[(byte) Big2Enum.Big2ResponseParams.OpResult] ;
			if ( logoutIsFine ) {	
				sentPassword = null ;
				PreferenceHelper.DeleteSavedPassword() ;
				state = Big2ClientState.Disconnected ;
				this._imageURL = string.Empty;
				this._imageSprite = null;
				this._uid = string.Empty ; 
				this._alias = string.Empty ;
				this._points = 0 ;
				this._score = 0;
				this._played = 0;
				this._gamesWon = 0;
				this._playedSince30 = 0;
				this._currentStreak =0;
				this._longestStreak = 0;
				this._activated = false;
				this._facebook = false;
				this._table = null;
				this._tablePosition = -1 ;
				chatMessages.Clear() ;
				this._topbar.UpdateScoreAndRounds ( _score, _played, _currentStreak ) ;
				this._topbar.UpdatePoints( _points ) ;
				ItemManager.Instance ().Reset () ;
			} else {
				string reason = (string) operationResponse[(byte) Big2Enum.Big2ResponseParams.OpError] ;
				AlrilioLog.LogDebug ( "Error = " + reason) ;
				state = _prevState ; // We could not logout, so go back to prev state
			}
		} else {
			Debug.Log ( operationResponse.DebugMessage ) ;
			state = _prevState ; // We could not logout, so go back to prev state
		}
	}

	public void JoinLobby() {
		// The lobby depends on the score: a score above 0 joins "Lobby", and 0 or less joins
		// "NormalLobby".
		if ( state == Big2ClientState.LoggedIn ) {
			state = Big2ClientState.EnteringRoom ;
			Debug.Log ("Joining Lobby!!");
			Debug.Log ("TODO: need to specify lobby type");
			if ( _score > 0 ) {
				this._lbClient.OpJoinLobby(new TypedLobby ("Lobby", LobbyType.Default ));
			} else {
				this._lbClient.OpJoinLobby(new TypedLobby ("NormalLobby", LobbyType.Default ));
			}
		} else {
			Debug.LogError ("!!!!!!ERROR trying to join room in state " + state ) ;
		}
	}

	/// <summary>
	/// Answers the custom JoinRoomOperation. On success the client is in the room, and on failure
	/// it returns to LoggedIn.
	/// </summary>
	private void HandleJoinRoomResponse(OperationResponse operationResponse) {
		if (operationResponse.ReturnCode == 0) {
			state = Big2ClientState.InRoom ; 
		} else {
			Debug.Log ( operationResponse.DebugMessage ) ;
			state = Big2ClientState.LoggedIn ; // We could not join lobby, so go back to lobby state
		}
	}

	public void JoinTable( string tablename ) {
		// Allowed only while in the room or looking at a table.
		if ( state == Big2ClientState.InRoom || state == Big2ClientState.LookingAtTable ) {
			state = Big2ClientState.EnteringTable ; 
			_lbClient.OpJoinRoom ( tablename, null) ;
		} else {
			Debug.LogError ("We must be in room to join a table") ;
		}
	}

	public void CreateRandomTable() {
		// There is no state check here, so it can be called from any state.
		state = Big2ClientState.EnteringTable ; 
		_lbClient.CreateRandomTable() ;
	}


	/// <summary>
	/// Creates a hidden four-player table in the "Private" lobby. The "private" property makes
	/// isPrivateGame true for everyone at the table.
	/// </summary>
	public void CreatePrivateTable( string tablename) {
		if ( state != Big2ClientState.InRoom ) {
			Debug.LogError ("We must be in room to join a table") ;
		} else {
			state = Big2ClientState.EnteringTable ; 
			RoomOptions roomOptions = new RoomOptions();
			roomOptions.MaxPlayers = 4 ;
			// Player TTL is in milliseconds, so 600000 keeps a departed player's slot for 10
			// minutes. During that time their leave arrives as inactive instead of removing them.
			roomOptions.PlayerTtl = 600000 ;
			roomOptions.IsVisible = false ;
			Hashtable newStuff = new Hashtable() ;
			newStuff ["private"] = true ;
			roomOptions.CustomRoomProperties = newStuff ;
			_lbClient.OpCreateRoom ( tablename, roomOptions, new TypedLobby ("Private",LobbyType.Default), null ) ;
		}
	}

	public void RejoinTable( string tablename ) {
		// Sets up the retry budget before the first request, so a rejoin-failed reply can retry
		// through HandleJoinTableResponse.
		state = Big2ClientState.EnteringTable ; 
		TryingRejoin = true ;
		RetryRejoinCount = 10 ;
		_lbClient.OpReJoinRoom ( tablename ) ;
	}

	/// <summary>
	/// Handles create, join and rejoin replies from the game server. Success rebuilds the seats and
	/// actors from the reply and the room properties, and either enters the table or waits for the
	/// game state of a game in progress. A rejoin failure retries while budget remains.
	/// </summary>
	private void HandleJoinTableResponse(OperationResponse operationResponse) {
		Debug.Log ("Handle Join Table Response " + operationResponse.ToStringFull() ) ;
		if (operationResponse.ReturnCode == 0) {
			TryingRejoin = false ;
			// The direct casts and reads in this block expect the game server to supply every
			// parameter, and a missing one throws before the seats are rebuilt.
			int actorNr = Convert.ToInt32 ( operationResponse[ParameterCode.ActorNr] ) ;
			Debug.Log ("actorNr");
			Debug.Log (actorNr);

			Hashtable gameProperties = operationResponse[ParameterCode.GameProperties] as Hashtable;
			Debug.Log ("gameProperties");
			Debug.Log (gameProperties);

			int masterClientId = Convert.ToInt32 ( gameProperties[(byte) GamePropertyKey.MasterClientId]  );
			Debug.Log ("masterClientId");
			Debug.Log (masterClientId);

			string[] propsListedInLobby = (string[]) gameProperties[(byte) GamePropertyKey.PropsListedInLobby];  // 250
			Debug.Log ("propsListedInLobby");
			Debug.Log (propsListedInLobby);

			bool isOpen = (bool) gameProperties[(byte)GamePropertyKey.IsOpen]  ;  //253
			Debug.Log ("isOpen");
			Debug.Log (isOpen);

			bool isVisible = (bool) gameProperties[(byte)GamePropertyKey.IsVisible]  ;  //254
			Debug.Log ("isVisible");
			Debug.Log (isVisible);

			int maxPlayers = Convert.ToInt32 ( gameProperties[(byte)GamePropertyKey.MaxPlayers]  );  //255
			Debug.Log ("maxPlayers");
			Debug.Log (maxPlayers);

			string pluginName = operationResponse[ParameterCode.PluginName] as string ;
			Debug.Log ("PluginName");
			Debug.Log (pluginName);

			string pluginVersion = operationResponse[ParameterCode.PluginVersion] as string ;
			Debug.Log ("PluginVersion");
			Debug.Log (pluginVersion);

			_remoteGameState.loadGame = false ;
			chatMessages.Clear();

			int[] actorList = operationResponse[ParameterCode.ActorList] as int[];
			Debug.Log ("actorList");
			Debug.Log (actorList);
			for ( int i = 0 ; i < actorList.Length ; i ++ ) {
				Debug.Log ("actor " + actorList[i]);
			}

			_remoteGameState.loadGame = false ;
			this._table = (string) operationResponse [ (byte) Big2Enum.Big2ResponseParams.JoinTableName ] ;
			chatMessages.Clear();
			// Seats and actors from any earlier table are dropped before the reply's player list
			// is applied.
			userinfos = new UserInfo[4];
			actorInfos.Clear() ;

			Hashtable actorProperties = operationResponse[ParameterCode.PlayerProperties] as Hashtable;
			Debug.Log ("actor properties");
			Debug.Log (actorProperties);
			if ( actorProperties != null ) {
				Debug.Log ("Actors properties not null");
				// The keys are actor numbers. Each gets a UserInfo, is seated if a player key
				// names it, and starts a picture download.
				foreach ( int key in actorProperties.Keys ) {
					Debug.Log ("NR = " + key);
					UserInfo userInfo ;
					if ( actorInfos.ContainsKey( key ) ) {
						userInfo = actorInfos[key] ;
						userInfo.UpdateProperties( (Hashtable) actorProperties[key], isPrivateGame() ) ;
					} else {
						userInfo = new UserInfo( (Hashtable) actorProperties[key], isPrivateGame() ) ;
						actorInfos[key] = userInfo ;	
					}
					int position = getTablePositionFromActorNr ( key ) ;
					if ( position > -1 ) {
						userinfos[ position] = userInfo ;
					}
					StartCoroutine (DownloadActorPicture(key) ) ; 
				}
			}


			// Update userinfo 
			for ( int i = 0 ; i < 4 ; i++ ) {
				string key = "player" + (i+1);
				Debug.Log ( key ) ;
				Debug.Log ( _lbClient.CurrentRoom.CustomProperties ) ;
				if ( _lbClient.CurrentRoom.CustomProperties !=null && _lbClient.CurrentRoom.CustomProperties.ContainsKey( key ) ) {
					int actorNr_ = (int) _lbClient.CurrentRoom.CustomProperties[key] ;
					if ( actorInfos.ContainsKey( actorNr_ ) ) {
						userinfos[i] = actorInfos[actorNr_] ;
						if ( (_tablePosition == -1) && (_lbClient.LocalPlayer.ID == actorNr_ ) ) {
							_tablePosition = i ;
							if ( _positionChangedHandler != null ) {
								_positionChangedHandler() ;
							}
						} 
					}
				}

			} 
	
			if ( isPrivateGame() ) {
				ResetAllActorsScore() ;
			}

			// When a game is running, the state stays at EnteringTable and loadGame is set even if
			// the reply has no snapshot. GameStateEvent later moves the client to InTable.
			if ( IsMidGame()  ) {
				_remoteGameState.loadGame = true ;
				Hashtable gs = (Hashtable) operationResponse[(byte) Big2Enum.Big2ResponseParams.RejoinGameState] ;
				if ( gs != null ) {
					_remoteGameState.loadGame = true ;
					_remoteGameState.lastWinner = (int) gs["lastWinner"] ;
					_remoteGameState.turn = (int) gs["turn"] ;
					_remoteGameState.hand = (int[]) gs["hand"] ;
					_remoteGameState.inGame = (bool) gs["inGame"]  ;
					_remoteGameState.scores = (int[]) gs["scores"]  ;
					_remoteGameState.cardsLeft = (int[]) gs["cardsLeft"]  ;
					_remoteGameState.consecutivePass = (int) gs["consecutivePass"] ;
					_remoteGameState.moveToBeat = (int[]) gs["moveToBeat"] ;
				}
			} else {
				state = Big2ClientState.InTable ; 
			}
		} else if ( operationResponse.ReturnCode == 32746 ) { // Rejoin failed
			// Each retry rejoins the room named in _table, not the name given to RejoinTable.
			if ( RetryRejoinCount > 0 ) {
				RetryRejoinCount -- ;
				StartCoroutine ( RetryRejoin () ) ;
			} else {
				this._alertPanel.addAlert ("Alert.RejoinTableError", string.Empty, new string[] { "Alert.OK" } ) ;
				TryingRejoin = false ;
			}
		} else {
			TryingRejoin = false ;
			Debug.LogError ( operationResponse.DebugMessage ) ;
		}
	}

	private IEnumerator RetryRejoin () {
		yield return new WaitForSeconds ( RetryRejoinInterval ) ;
		_lbClient.OpReJoinRoom ( _table ) ;
	}

	/// <summary>
	/// Changes only the local alias and raises _aliasHandler. Nothing is sent to the server.
	/// </summary>
	public void SetAlias( string alias ) {
		this._alias = alias ;
		if ( _aliasHandler != null ) {
			_aliasHandler() ;
		}
	} 

	/// <summary>
	/// Uses the longer side divided by 2.1 as pixels per unit, so the sprite's longer side is 2.1
	/// units. For example, a 210x100 image gets a scale of 100 and becomes 2.1 by 1 units. On a
	/// download error the default sprite is used, and _imageHandler is raised either way.
	/// </summary>
	IEnumerator DownloadPicture() {
		Debug.Log ( "Download picture!!" + _imageURL ) ;
		WWW www = new WWW( _imageURL) ;
		yield return www ;
		float width = www.texture.width ; 
		float height = www.texture.height ; 
		float scale = 0.0f ;
		if ( width > height ) {
			scale = width/2.1f ;
		} else {
			scale = height / 2.1f ;
		}
		this._imageSprite = www.error != null ? _defaultSprite : Sprite.Create ( www.texture, new Rect ( 0 ,0 , www.texture.width, www.texture.height ), new Vector2 ( 0.5f, 0.5f ), scale ) ;
		www.Dispose () ;
		if ( _imageHandler != null ) {
			_imageHandler() ;
		}
	}

	/// <summary>
	/// Same scaling as DownloadPicture, for a texture the caller already has.
	/// </summary>
	public void SetImageSprite ( Texture2D tex ) {
		float width = tex.width ; 
		float height = tex.height ; 
		float scale = 0.0f ;
		if ( width > height ) {
			scale = width/2.1f ;
		} else {
			scale = height / 2.1f ;
		}
		this._imageSprite = Sprite.Create ( tex, new Rect ( 0 ,0 , tex.width, tex.height ), new Vector2 ( 0.5f, 0.5f ), scale ) ;
		if ( _imageHandler != null ) {
			_imageHandler() ;
		}
	}

	/// <summary>
	/// The uid is captured before the download. The sprite is set only if the same UserInfo still
	/// has that uid afterwards, so an object reused for another user does not get the wrong
	/// picture.
	/// </summary>
	IEnumerator DownloadActorPicture ( int actorNr ) {
		UserInfo actorInfo = actorInfos[ actorNr ] ;
		string imageurl = actorInfo.image ;
		string uid = actorInfo.uid ;
		// For players who are not Facebook users, a non-empty image value only means a picture
		// exists, and the address is rebuilt as the server headshot path. Facebook users, with
		// loginType 1, keep their URL.
		if ( actorInfo.loginType != 1 && imageurl != null && imageurl.Length > 0 ) {
			imageurl = "http://" + ServerIP + "/upload/headshots/" + actorInfo.uid + "/image.png";
		} 

		if ( imageurl != null && imageurl.Length > 0 ) {
			WWW www = new WWW( imageurl) ;
			yield return www ;
			if ( !www.isDone || www.error != null ) {
				Debug.Log ("WWW error :" + www.error ) ;
			}
			if ( (actorInfo.uid != null) && (actorInfo.uid.Equals( uid ) ) ) {
				float width = www.texture.width ; 
				float height = www.texture.height ; 
				float scale = 0.0f ;
				if ( width > height ) {
					scale = width / 2.1f ;
				} else {
					scale = height / 2.1f ;
				}
				actorInfo.sprite = www.error != null ? _defaultSprite : Sprite.Create ( www.texture, new Rect ( 0 ,0 , www.texture.width, www.texture.height ), new Vector2 ( 0.5f, 0.5f ), scale ) ;
				// Only seated actors raise _userInfoImageHandler, and they pass their seat index.
				if ( _userInfoImageHandler != null && getTablePositionFromActorNr( actorNr ) >= 0 ) {
					_userInfoImageHandler(getTablePositionFromActorNr( actorNr )) ;
				}
			}
			www.Dispose () ;
		} else {
			actorInfo.sprite = _defaultSprite ;
			if ( (actorInfo.uid != null) && (actorInfo.uid.Equals( uid ) ) && ( _userInfoImageHandler != null ) && (getTablePositionFromActorNr( actorNr ) >= 0 ) ) {
				_userInfoImageHandler(getTablePositionFromActorNr( actorNr )) ;
			}
		}


	}

	/// <summary>
	/// Scans "player1" to "player4" and returns the zero-based seat, or -1 if no key names the
	/// actor. For example, "player2" set to 7 gives 1 for actor 7.
	/// </summary>
	public int getTablePositionFromActorNr ( int actorNr ) { 
		Hashtable gameProperties = _lbClient.CurrentRoom.CustomProperties ;
		for ( int i = 0 ; i < 4 ; i ++ ) {
			string key = "player" + (i+1) ;
			if ( gameProperties.ContainsKey( key ) ) {
				if ( (gameProperties[key] != null ) && ( (int) gameProperties[key] == actorNr ) ) {
					return i ;
				}
			}
		}
		return -1 ;
	}

	/*
	 * 
	 * Request leave lobby 
	 * assume we are in lobby room.
	 */ 
	public void LeaveLobby() {
		// Sets LeavingRoom without checking the current state, and the LeaveRoomOp reply moves it
		// back to LoggedIn or InRoom.
		state = Big2ClientState.LeavingRoom ;
		_lbClient.OpLeaveLobby () ;
	}

	public bool LeaveTable() {
		// Outside a table it sends nothing and returns false, so callers can tell whether a leave
		// request is pending.
		if ( state == Big2ClientState.InTable || state == Big2ClientState.LookingAtTable ) { 
			state = Big2ClientState.LeavingTable ;
			_lbClient.OpLeaveRoom() ;
			return true ;
		} else {
			return false ;
		}
	}

	/*
	 * 
	 * Leave current game table
	 * 
	 * 
	 */ 
	private void HandleLeaveTableResponse(OperationResponse operationResponse) {
		// Both the standard Leave reply and LeaveTableOp reach this. Success clears the table data
		// and returns to LoggedIn, and failure goes back to InTable.
		if (operationResponse.ReturnCode == 0) {
			Debug.Log (operationResponse.ToStringFull () ) ;
			_tablePosition = -1 ;
			_table = null ;
			chatMessages.Clear();
			state = Big2ClientState.LoggedIn ; 
		} else {
			Debug.Log ( operationResponse.DebugMessage ) ;
			state = Big2ClientState.InTable ; // We could not leave table, so go back to table
		}
	}

	private void HandleLeaveRoomResponse(OperationResponse operationResponse) {
		if (operationResponse.ReturnCode == 0) {
			Debug.Log (operationResponse.ToStringFull () ) ;
			Debug.Log ("Leave room successfully" ) ;
			// Success returns to LoggedIn, and failure stays InRoom.
			state = Big2ClientState.LoggedIn ; 
		} else {
			Debug.Log ( operationResponse.DebugMessage ) ;
			Debug.Log ("Did not leave table" ) ;
			state = Big2ClientState.InRoom ;
		}
	}

	/*
	 *
	 * Get local achievements
	 * 
	 */ 
	private void HandleLocalAchievementResponse(OperationResponse operationResponse) {
		if (operationResponse.ReturnCode == 0) {
			Debug.Log (operationResponse.ToStringFull () ) ;
			// Takes the current points from the reply and refreshes the top bar with them.
			_points = (int) operationResponse[(byte) Big2Enum.Big2ResponseParams.CurrentPoints] ;
			_topbar.UpdatePoints ( _points ) ;
		} else {
			Debug.Log ( operationResponse.DebugMessage ) ;
		}
	}

	/*
	 *
	 * 	Control actual gameplay 
	 * 
	 */ 
	public void NextGame( int[] pregameItems ) {
			// Sends the pregame item codes with the next-game request, without any local state
			// change.
			_lbClient.OpNextGame(pregameItems) ;
	}

	public void SendMove( int[] cards ) {
		_lbClient.OpSendMove (cards) ;
	}

	public void SendChatMessage (string message ) {
		_lbClient.OpSendChatMessage (message ) ;
	}

	/*
	 *
	 * Local achievements
	 * 
	 */ 
	public void AddPoints ( int points , bool local , int multiplier ) {
		// Local awards are ignored. Others add points times multiplier, so 5 points with
		// multiplier 3 adds 15. The top bar is not refreshed here.
		if ( local ) {
			return;
		}
		_points += points * multiplier ;
	}

	/*
	 * Broadcasting announcement
	 * 
	 */
	public void PublishAnnouncement( string announcement ) {
		// Passes the announcement text to the server without any local change.
		_lbClient.OpAnnouncement (announcement) ;
	}

	public void PublishServerShutDown ( long shutdownTime ) {
		// Sends the shutdown time to the server as given.
		_lbClient.OpServerShutDown( shutdownTime ) ;
	}


}
