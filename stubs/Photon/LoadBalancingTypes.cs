// Stand-in for the Photon LoadBalancing library's codes and small types (rooms, players, options,
// authentication values). The enums of src/ExitGames/Client/Photon/LoadBalancing/LoadBalancingEnums.cs are not repeated.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon.LoadBalancing {
	public enum ClientState {
		Disconnected, ConnectingToNameServer, ConnectedToNameServer, DisconnectingFromNameServer, ConnectingToMasterserver,
		Authenticating, Authenticated, ConnectedToMasterserver, JoinedLobby, DisconnectingFromMasterserver,
		ConnectingToGameserver, ConnectedToGameserver, Joining, Joined, DisconnectingFromGameserver, Disconnecting
	}

	public enum CustomAuthenticationType : byte { Custom = 0, Facebook = 2 }

	public static class OperationCode {
		public const byte Authenticate = 230, JoinLobby = 229, LeaveLobby = 228, CreateGame = 227, JoinGame = 226;
		public const byte Leave = 254, RaiseEvent = 253, SetProperties = 252;
	}

	public static class ParameterCode {
		public const byte RoomName = 255, ActorNr = 254, TargetActorNr = 253, ActorList = 252, Properties = 251, Broadcast = 250;
		public const byte PlayerProperties = 249, GameProperties = 248, ReceiverGroup = 246, Data = 245, Code = 244, PlayerTTL = 235;
		public const byte IsInactive = 233, Address = 230, UserId = 225, AppId = 224, GameList = 222, Secret = 221, AppVersion = 220;
		public const byte ClientAuthenticationType = 217, ClientAuthenticationParams = 216, JoinMode = 215, LobbyName = 213;
		public const byte LobbyType = 212, NickName = 202, PluginName = 201, PluginVersion = 200;
	}

	public static class EventCode {
		public const byte GameList = 230, GameListUpdate = 229, PropertiesChanged = 253, Join = 255, Leave = 254;
	}

	public static class GamePropertyKey {
		public const byte MaxPlayers = 255, IsVisible = 254, IsOpen = 253, PlayerCount = 252, Removed = 251;
		public const byte PropsListedInLobby = 250, MasterClientId = 248;
	}

	public class AuthenticationValues {
		public CustomAuthenticationType AuthType;
		public string AuthGetParameters = string.Empty;
		public string UserId, Token;

		public void AddAuthParameter(string key, string value) {
			AuthGetParameters += (AuthGetParameters.Length > 0 ? "&" : "") + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value ?? "");
		}
	}

	public class TypedLobby {
		public string Name;
		public LobbyType Type;
		public TypedLobby(string name, LobbyType type) { Name = name; Type = type; }
	}

	public class RoomOptions {
		public bool IsVisible = true;
		public byte MaxPlayers;
		public int PlayerTtl;
		public Hashtable CustomRoomProperties;
	}

	public class RaiseEventOptions {
		public ReceiverGroup Receivers;
	}

	public class WebFlags { }

	/// <summary>
	/// Holds only a name and player count here; Photon's RoomInfo also carries max players, open
	/// and visible flags and custom properties.
	/// </summary>
	public class RoomInfo {
		public string Name;
		public int PlayerCount;
	}

	public class Room : RoomInfo {
		public Hashtable CustomProperties = new Hashtable();
	}

	public class Player {
		readonly LoadBalancingClient client;
		public int ID = -1;
		public Hashtable CustomProperties = new Hashtable();

		internal Player(LoadBalancingClient client) { this.client = client; }

		/// <summary>Outside a room the properties are only kept, and go with the next join.</summary>
		public void SetCustomProperties(Hashtable props, Hashtable expected, WebFlags webFlags) {
			// expected and webFlags are ignored here; Photon sends expected values so the server
			// applies the change only while they still match.
			foreach (var kv in props) CustomProperties[kv.Key] = kv.Value;
			if (client.CurrentRoom != null) client.Send(OperationCode.SetProperties, new Dictionary<byte, object> {
				{ ParameterCode.ActorNr, ID }, { ParameterCode.Properties, props }, { ParameterCode.Broadcast, true } });
		}
	}
}
