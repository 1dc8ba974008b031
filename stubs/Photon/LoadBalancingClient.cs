// Stand-in for the Photon LoadBalancing client and its peer. It reaches the in-process game-server stand-in
// (stubs/GameServer) when the master address names a host that server serves; otherwise the connection fails
// like an unreachable server. Callbacks come in the order the scripts rely on: state first, then the message.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon.LoadBalancing {
	public class LoadBalancingClient {
		public LoadBalancingPeer loadBalancingPeer;
		public string MasterServerAddress { get; protected set; }
		public string CurrentServerAddress { get; private set; }
		public string AppId, AppVersion, UserId, NickName;
		public bool AutoJoinLobby = true;
		public AuthenticationValues AuthValues { get; set; }
		public Action<ClientState> OnStateChangeAction;
		public Action<EventData> OnEventAction;
		public Action<OperationResponse> OnOpResponseAction;
		public Dictionary<string, RoomInfo> RoomInfoList = new Dictionary<string, RoomInfo>();
		public Room CurrentRoom;
		public Player LocalPlayer;

		ClientState state = ClientState.Disconnected;
		bool onGameServer;
		byte roomCode;
		Dictionary<byte, object> roomOp;

		/// <summary>
		/// protocol is ignored here, since messages travel in-process; Photon's client passes it to
		/// its peer to pick UDP or TCP.
		/// </summary>
		public LoadBalancingClient(ConnectionProtocol protocol) {
			loadBalancingPeer = new LoadBalancingPeer(this);
			LocalPlayer = new Player(this);
		}

		public ClientState State {
			get { return state; }
			private set { state = value; if (OnStateChangeAction != null) OnStateChangeAction(value); }
		}

		public bool IsConnected { get { return loadBalancingPeer.session != null; } }

		bool OnMaster { get { return state == ClientState.ConnectedToMasterserver || state == ClientState.JoinedLobby; } }

		public virtual bool Connect() {
			CurrentServerAddress = MasterServerAddress;
			onGameServer = false;
			State = ClientState.ConnectingToMasterserver;
			if (loadBalancingPeer.Connect(MasterServerAddress)) Authenticate(false);
			return true;
		}

		public void Disconnect() {
			if (!IsConnected) return;
			State = ClientState.Disconnecting;
			loadBalancingPeer.Disconnect();
		}

		void Authenticate(bool now) {
			Dictionary<byte, object> p = new Dictionary<byte, object> { { ParameterCode.AppId, AppId }, { ParameterCode.AppVersion, AppVersion } };
			if (AuthValues != null && AuthValues.Token != null) {
				p[ParameterCode.Secret] = AuthValues.Token;
			} else if (AuthValues != null) {
				p[ParameterCode.ClientAuthenticationType] = (byte)AuthValues.AuthType;
				p[ParameterCode.ClientAuthenticationParams] = AuthValues.AuthGetParameters;
			}
			State = ClientState.Authenticating;
			loadBalancingPeer.Send(OperationCode.Authenticate, p, now);
		}

		internal bool Send(byte code, Dictionary<byte, object> p) {
			return loadBalancingPeer.Send(code, p, false);
		}

		public bool OpJoinLobby(TypedLobby lobby) {
			if (!OnMaster) return false;
			Dictionary<byte, object> p = new Dictionary<byte, object>();
			if (lobby != null) { p[ParameterCode.LobbyName] = lobby.Name; p[ParameterCode.LobbyType] = (byte)lobby.Type; }
			return Send(OperationCode.JoinLobby, p);
		}

		public bool OpLeaveLobby() {
			return state == ClientState.JoinedLobby && Send(OperationCode.LeaveLobby, new Dictionary<byte, object>());
		}

		/// <summary>
		/// expectedUsers is ignored here, as in OpJoinRoom; Photon's client sends it so the server
		/// keeps slots free for those users.
		/// </summary>
		public bool OpCreateRoom(string roomName, RoomOptions options, TypedLobby lobby, string[] expectedUsers) {
			Dictionary<byte, object> p = new Dictionary<byte, object>();
			if (roomName != null) p[ParameterCode.RoomName] = roomName;
			if (lobby != null) { p[ParameterCode.LobbyName] = lobby.Name; p[ParameterCode.LobbyType] = (byte)lobby.Type; }
			Hashtable props = new Hashtable { { GamePropertyKey.IsOpen, true }, { GamePropertyKey.IsVisible, options.IsVisible }, { GamePropertyKey.MaxPlayers, options.MaxPlayers } };
			if (options.CustomRoomProperties != null) foreach (var kv in options.CustomRoomProperties) props[kv.Key] = kv.Value;
			p[ParameterCode.GameProperties] = props;
			p[ParameterCode.PlayerTTL] = options.PlayerTtl;
			return RoomOp(OperationCode.CreateGame, p);
		}

		public bool OpJoinRoom(string roomName, string[] expectedUsers) {
			return RoomOp(OperationCode.JoinGame, new Dictionary<byte, object> { { ParameterCode.RoomName, roomName } });
		}

		public bool OpReJoinRoom(string roomName) {
			return RoomOp(OperationCode.JoinGame, new Dictionary<byte, object> { { ParameterCode.RoomName, roomName }, { ParameterCode.JoinMode, (byte)JoinMode.RejoinOnly } });
		}

		// The same request goes to the master, then (with the name it gives) to the game server.
		bool RoomOp(byte code, Dictionary<byte, object> p) {
			if (!OnMaster) return false;
			Hashtable actor = new Hashtable { { (byte)255, NickName } };
			foreach (var kv in LocalPlayer.CustomProperties) actor[kv.Key] = kv.Value;
			p[ParameterCode.PlayerProperties] = actor;
			p[ParameterCode.Broadcast] = true;
			roomCode = code;
			roomOp = p;
			return Send(code, p);
		}

		public bool OpLeaveRoom() {
			return CurrentRoom != null && Send(OperationCode.Leave, new Dictionary<byte, object>());
		}

		public virtual bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions) {
			if (CurrentRoom == null) return false;
			// sendReliable is ignored here, since nothing is lost in-process; Photon sends
			// unreliable events once, without resending them.
			Dictionary<byte, object> p = new Dictionary<byte, object> { { ParameterCode.Code, eventCode }, { ParameterCode.Data, customEventContent } };
			if (raiseEventOptions != null && raiseEventOptions.Receivers != ReceiverGroup.Others) p[ParameterCode.ReceiverGroup] = (byte)raiseEventOptions.Receivers;
			return Send(OperationCode.RaiseEvent, p);
		}

		void Deliver(OperationResponse r) {
			if (OnOpResponseAction != null) OnOpResponseAction(r);
		}

		void BackToMaster() {
			onGameServer = false;
			CurrentServerAddress = MasterServerAddress;
			State = ClientState.ConnectingToMasterserver;
			Authenticate(true);
		}

		internal void OnResponse(OperationResponse r) {
			bool ok = r.ReturnCode == 0;
			switch (r.OperationCode) {
			case OperationCode.Authenticate:
				if (!ok) { Deliver(r); Disconnect(); return; }
				if (r[ParameterCode.Secret] != null) AuthValues.Token = (string)r[ParameterCode.Secret];
				if (r[ParameterCode.UserId] != null) UserId = (string)r[ParameterCode.UserId];
				if (r[ParameterCode.NickName] != null) NickName = (string)r[ParameterCode.NickName];
				if (onGameServer) {
					State = ClientState.Joining;
					loadBalancingPeer.Send(roomCode, roomOp, true);
				} else {
					State = ClientState.ConnectedToMasterserver;
				}
				break;
			case OperationCode.JoinLobby:
				if (ok) State = ClientState.JoinedLobby;
				break;
			case OperationCode.LeaveLobby:
				if (ok) State = ClientState.ConnectedToMasterserver;
				break;
			case OperationCode.CreateGame:
			case OperationCode.JoinGame:
				if (!onGameServer) {
					if (!ok) { State = state; break; }
					roomOp[ParameterCode.RoomName] = r[ParameterCode.RoomName];
					onGameServer = true;
					CurrentServerAddress = (string)r[ParameterCode.Address];
					State = ClientState.DisconnectingFromMasterserver;
					Deliver(r);
					State = ClientState.ConnectingToGameserver;
					Authenticate(true);
					return;
				}
				if (!ok) { State = ClientState.DisconnectingFromGameserver; Deliver(r); BackToMaster(); return; }
				Room room = new Room { Name = (string)roomOp[ParameterCode.RoomName] };
				Merge(room.CustomProperties, (Hashtable)r[ParameterCode.GameProperties]);
				CurrentRoom = room;
				LocalPlayer.ID = (int)r[ParameterCode.ActorNr];
				State = ClientState.Joined;
				break;
			case OperationCode.Leave:
				if (!ok) break;
				State = ClientState.DisconnectingFromGameserver;
				CurrentRoom = null;
				Deliver(r);
				BackToMaster();
				return;
			}
			Deliver(r);
		}

		static void Merge(Hashtable to, Hashtable from) {
			foreach (var kv in from) if (kv.Key is string) to[kv.Key] = kv.Value;
		}

		/// <summary>
		/// Only lobby room lists and room property changes are applied here. Photon's client also
		/// updates the room's players on join and leave events and applies changed player
		/// properties.
		/// </summary>
		internal void OnEvent(EventData e) {
			switch (e.Code) {
			case EventCode.GameList:
				RoomInfoList.Clear();
				goto case EventCode.GameListUpdate;
			case EventCode.GameListUpdate:
				foreach (var kv in (Hashtable)e[ParameterCode.GameList]) {
					Hashtable h = (Hashtable)kv.Value;
					string name = (string)kv.Key;
					if (true.Equals(h[GamePropertyKey.Removed])) RoomInfoList.Remove(name);
					else RoomInfoList[name] = new RoomInfo { Name = name, PlayerCount = Convert.ToInt32(h[GamePropertyKey.PlayerCount]) };
				}
				break;
			case EventCode.PropertiesChanged:
				if (CurrentRoom != null && (int)e[ParameterCode.TargetActorNr] == 0) Merge(CurrentRoom.CustomProperties, (Hashtable)e[ParameterCode.Properties]);
				break;
			}
			if (OnEventAction != null) OnEventAction(e);
		}

		internal void OnClosed() {
			onGameServer = false;
			CurrentRoom = null;
			State = ClientState.Disconnected;
		}
	}

	/// <summary>Queues operations until SendOutgoingCommands and hands on one incoming message per dispatch.</summary>
	public class LoadBalancingPeer {
		internal static readonly object Closed = new object();
		readonly LoadBalancingClient client;
		readonly Queue<object> incoming = new Queue<object>();
		readonly Queue<KeyValuePair<byte, Dictionary<byte, object>>> outgoing = new Queue<KeyValuePair<byte, Dictionary<byte, object>>>();
		internal GameServer.Session session;

		internal LoadBalancingPeer(LoadBalancingClient client) { this.client = client; }

		internal bool Connect(string address) {
			if (session != null) session.Close();
			incoming.Clear();
			outgoing.Clear();
			session = GameServer.Connect(address, incoming);
			if (session == null) incoming.Enqueue(Closed);
			return session != null;
		}

		internal void Disconnect() {
			session.Close();
			session = null;
			incoming.Clear();
			incoming.Enqueue(Closed);
		}

		// Steps of the client's own (a hop to the game server and back) go at once, so they finish in one dispatch loop.
		internal bool Send(byte code, Dictionary<byte, object> p, bool now) {
			if (session == null) return false;
			if (now) session.Receive(code, p);
			else outgoing.Enqueue(new KeyValuePair<byte, Dictionary<byte, object>>(code, p));
			return true;
		}

		public bool DispatchIncomingCommands() {
			if (incoming.Count == 0) return false;
			object m = incoming.Dequeue();
			if (m == Closed) {
				session = null;
				outgoing.Clear();
				client.OnClosed();
			} else if (m is EventData) {
				client.OnEvent((EventData)m);
			} else {
				client.OnResponse((OperationResponse)m);
			}
			return true;
		}

		public bool SendOutgoingCommands() {
			while (session != null && outgoing.Count > 0) {
				KeyValuePair<byte, Dictionary<byte, object>> op = outgoing.Dequeue();
				session.Receive(op.Key, op.Value);
			}
			if (session != null) session.Service();
			return false;
		}
	}
}
