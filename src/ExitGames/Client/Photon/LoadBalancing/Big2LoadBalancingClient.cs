/*
 * Extends the Photon LoadBalancingClient for the card game. The constructor points it at one
 * master server over UDP. The login methods fill AuthValues with custom or Facebook parameters and
 * then connect, and the Op* methods wrap game data in byte-keyed dictionaries and raise it as
 * events in the current room. UpdateLoop pumps the peer, so incoming callbacks and queued outgoing
 * events only move while it is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;

namespace ExitGames.Client.Photon.LoadBalancing
{

    public class Big2LoadBalancingClient : LoadBalancingClient
    {

        /// <summary>
        /// Builds the address as host:port, e.g. "host" and "5055" give "host:5055"; AutoJoinLobby
        /// false keeps the client out of the lobby after connecting.
        /// </summary>
        public Big2LoadBalancingClient(string ServerIP, string ServerPort) : base(ConnectionProtocol.Udp)
        {
            this.MasterServerAddress = ServerIP + ":" + ServerPort;

            Debug.Log("server address = " + MasterServerAddress);

            this.AppId = string.Empty;
            this.AppVersion = "1.0";
            this.AutoJoinLobby = false;
        }




        /// <summary>
        /// Connect returns false when the connection attempt cannot be started; that case is only
        /// logged and is not passed back to the caller.
        /// </summary>
        public void CallConnect()
        {
            bool success = false;
            success = Connect();
            if (success != true)
            {
                Debug.Log("Can't connect to: " + this.CurrentServerAddress);
            }
        }

        /// <summary>
        /// Drains every queued incoming command first, so callbacks run before this round's
        /// outgoing commands are sent; without repeated calls nothing is received or sent.
        /// </summary>
        public void UpdateLoop()
        {
            while (loadBalancingPeer.DispatchIncomingCommands())  {}     // Dispatch until everything is Dispatched...
            loadBalancingPeer.SendOutgoingCommands();                    // Send all outgoing commands
        }

        /// <summary>
        /// AuthValues must be replaced before CallConnect, because Connect sends the current
        /// AuthValues; logintype is "2" here and "1" in LoginWithUsernameAndPassword, and the
        /// device is identified through SystemInfo.deviceUniqueIdentifier.
        /// </summary>
        public void LoginAnonymously()
        {
            Debug.Log("Login Anonymously");
            AuthValues = new AuthenticationValues();
            AuthValues.AuthType = CustomAuthenticationType.Custom;
            AuthValues.AddAuthParameter("logintype", "2");
            AuthValues.AddAuthParameter("deviceid", SystemInfo.deviceUniqueIdentifier);
            AuthValues.AddAuthParameter("logintoken", string.Empty);
            AuthValues.AddAuthParameter("loginversion", "51");
            AuthValues.AddAuthParameter("phonetype", "1");
            CallConnect();
        }

        /// <summary>
        /// Same order as LoginAnonymously with logintype "1"; the username goes under the "email"
        /// key.
        /// </summary>
        public void LoginWithUsernameAndPassword(string username, string password)
        {
            Debug.Log("Hey!!! LoginWithUsernameAndPassword");
            AuthValues = new AuthenticationValues();
            AuthValues.AuthType = CustomAuthenticationType.Custom;
            AuthValues.AddAuthParameter("logintype", "1");
            AuthValues.AddAuthParameter("email", username);
            AuthValues.AddAuthParameter("password", password);
            AuthValues.AddAuthParameter("logintoken", string.Empty);
            AuthValues.AddAuthParameter("loginversion", "51");
            AuthValues.AddAuthParameter("phonetype", "1");
            CallConnect();
        }

        /// <summary>
        /// Uses the Facebook auth type, so only the access token and phone type are added; no login
        /// version or token is sent on this path.
        /// </summary>
        public void LoginWithFB(string accessToken)
        {
            AuthValues = new AuthenticationValues();
            AuthValues.AuthType = CustomAuthenticationType.Facebook;
            AuthValues.AddAuthParameter("authToken", accessToken);
            AuthValues.AddAuthParameter("phonetype", "1");
            CallConnect();
        }

        /// <summary>
        /// Always logs an error and returns false without sending anything.
        /// </summary>
        public bool OpLookAtTable(string tablename)
        {
            Debug.LogError("CANNOT LOOK AT TABLE ATM");
            return false;
        }

        public bool CreateRandomTable()
        {
			RoomOptions roomOption = new RoomOptions ();
			roomOption.IsVisible = true;
			roomOption.MaxPlayers = 4;
			// PlayerTtl is in milliseconds, so 6000000 keeps a disconnected player's slot for 100
			// minutes (6000000 / 60000).
			roomOption.PlayerTtl = 6000000;
			roomOption.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable{ {"private", false } };
			// A null room name lets the server assign one.
			bool called = OpCreateRoom (null, roomOption, null, null);
            return called;
        }
  
        /// <summary>
        /// Each Op* method returns OpRaiseEvent's result, which is false when the event could not
        /// be queued; the event is sent reliably, and null options use the default receivers, which
        /// exclude the sender.
        /// </summary>
        public virtual bool OpNextGame(int[] pregameItems)
        {
			Dictionary<byte, object> dict = new Dictionary<byte, object>();
			dict [(byte)Big2Enum.Big2EventParameterCodes.PregameItems] = pregameItems;
			return OpRaiseEvent ((byte)Big2Enum.Big2CustomEventCodes.NextGameEvent, dict, true, null);
        }

        public virtual bool OpSendMove(int[] cards)
        {
            Dictionary<byte, object> dict = new Dictionary<byte, object>();
            dict[(byte)Big2Enum.Big2EventParameterCodes.Cards] = cards;
			return OpRaiseEvent ((byte)Big2Enum.Big2CustomEventCodes.SendMoveEvent, dict, true, null);
        }


        public virtual bool OpSendChatMessage(string message)
        {
            Dictionary<byte, object> dict = new Dictionary<byte, object>();
            dict[(byte)Big2Enum.Big2EventParameterCodes.ChatMessage] = message;
            RaiseEventOptions reo = new RaiseEventOptions();
            // ReceiverGroup.All makes the sender receive its own chat message too, unlike the move
            // and next-game events.
            reo.Receivers = ReceiverGroup.All;
			return OpRaiseEvent ((byte)Big2Enum.Big2CustomEventCodes.SendChatMessageEvent, dict, true, reo);
        }

        public virtual bool OpAnnouncement(string content)
        {
            Dictionary<byte, object> dict = new Dictionary<byte, object>();
			// The content is keyed with a Big2OpKey value and raised with a Big2OpCode value as
			// its event code.
			dict[(byte)Big2Enum.Big2OpKey.AnnouncementContent] = content;
			return OpRaiseEvent((byte)Big2Enum.Big2OpCode.AnnouncementOperation, dict, true, null);
        }

        public virtual bool OpServerShutDown(long shutDownTime)
        {
            Dictionary<byte, object> dict = new Dictionary<byte, object>(); 
            // The shutdown time is sent as a long under the ServerShutDownTime key.
            dict[(byte)Big2Enum.Big2OpKey.ServerShutDownTime] = shutDownTime;
			return OpRaiseEvent ((byte)Big2Enum.Big2OpCode.ServerShutdownCountdownOperation, dict, true, null);
        }


    }
}
