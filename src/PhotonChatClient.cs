/*
 * Keeps a Photon Chat connection in step with the game client's login. On each game state change
 * it connects under the player's alias when logged in and disconnects otherwise. ClientStateChange
 * is attached to Big2PhotonClient's state handler only while this component is enabled. Update
 * pumps the chat client every frame so the listener callbacks run, and those callbacks move the
 * private ClientState. Once connected it adds a fixed friend list, sets its status to Online and
 * subscribes to two channels. After each subscription it posts one message, and the other
 * callbacks only log.
 */
using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using System;

public class PhotonChatClient : MonoBehaviour, IChatClientListener {

    /// <summary>
    /// Created in Start. Update then calls Service on it every frame.
    /// </summary>
    private ChatClient ChatClient;

    private enum ChatClientState {
        Disconnected, Connecting, Connected, Disconnecting
    }

    public enum UserStatus { 
        Offline = 0,
        Online = 1
    }

    private const string ChatAppId = "YOUR_PHOTON_CHAT_APP_ID";
    private const string ChatAppVersion = "1.0";

    /// <summary>
    /// Defaults to Disconnected, the first enum member, so the first logged-in state change
    /// connects. Connecting and Disconnecting are set here when a request is made, while Connected
    /// and Disconnected are set by the callbacks.
    /// </summary>
    private ChatClientState ClientState;

    /// <summary>
    /// Must be set before OnEnable runs, because OnEnable, OnDisable and ClientStateChange all
    /// dereference it.
    /// </summary>
    public Big2PhotonClient Big2PhotonClient;

    private void Start() {
        ChatClient = new ChatClient(this);
        ChatClient.ChatRegion = "ASIA";
    }

    private void OnEnable() {
        // Removal in OnDisable works with a new delegate instance because delegates with the same
        // target and method compare equal.
        Big2PhotonClient._stateChangeHandler += new StateChangeHandler(ClientStateChange);
    }

    private void OnDisable() {
        Big2PhotonClient._stateChangeHandler -= new StateChangeHandler(ClientStateChange);
    }

    /// <summary>
    /// Runs on every game state change. It connects only from Disconnected and disconnects from
    /// Connecting or Connected, so calls while Disconnecting do nothing.
    /// </summary>
    public void ClientStateChange(Big2PhotonClient.Big2ClientState state) {
        if (Big2PhotonClient.IsLoggedIn() && !string.IsNullOrEmpty(Big2PhotonClient._alias)) {
            if (ClientState == ChatClientState.Disconnected)
                ConnectToChatServerAs(Big2PhotonClient._alias);
        }
        else {
            if (ClientState == ChatClientState.Connecting || ClientState == ChatClientState.Connected) {
                ChatClient.Disconnect();
                ClientState = ChatClientState.Disconnecting;
            }
        }
    }

    private void Update() {
        // Service has to run regularly so the chat client exchanges data with the server and
        // invokes the listener methods below.
        this.ChatClient.Service();
    }

    private void ConnectToChatServerAs(string alias) {
        // The state is set before Connect, so another state change during the handshake sees
        // Connecting and does not start a second connection.
        ClientState = ChatClientState.Connecting;
        ChatClient.Connect(ChatAppId, ChatAppVersion, new AuthenticationValues(alias));
    }

    #region IChatClientListener implementation

    /// <summary>
    /// ERROR and WARNING form an if/else pair, while INFO and ALL are separate ifs. A level holds
    /// one value, so each message is logged at most once, and other levels are dropped.
    /// </summary>
    public void DebugReturn(DebugLevel level, string message) {
        if (level == DebugLevel.ERROR) {
            Debug.LogError("PhotonChatTest " + message);
        } else if (level == DebugLevel.WARNING) {
            Debug.LogWarning("PhotonChatTest " + message);
        } if (level == DebugLevel.INFO) {
            Debug.Log("PhotonChatTest " + message);
        } if (level == DebugLevel.ALL) {
            Debug.Log("PhotonChatTest " + message);
        }
    }

    public void OnDisconnected() {
        // Resetting to Disconnected lets the next logged-in state change connect again.
        ClientState = ChatClientState.Disconnected;

        Debug.Log("PhotonChatTest OnDisconnected");
    }

    public void OnConnected() {
        ClientState = ChatClientState.Connected;
        Debug.Log("PhotonChatTest OnConnected");

        // Friend names, status text and channel names are all fixed literals.
        string[] friends = new List<string> { "Ford", "Zaphod", "Marvin", "Eddie" }.ToArray();
        ChatClient.AddFriends(friends);
        // The status is sent as the int 1 from UserStatus.Online.
        ChatClient.SetOnlineStatus((int)UserStatus.Online, "Mostly Harmless");        
        ChatClient.Subscribe(new string[] { "channelA", "channelB" });
    }

    public void OnChatStateChange(ChatState state) {
        Debug.Log("PhotonChatTest OnChatStateChange " + state.ToString());
    }

    public void OnGetMessages(string channelName, string[] senders, object[] messages) {
        Debug.Log("PhotonChatTest OnGetMessages channelName = " + channelName);
        foreach (string sender in senders) {
            Debug.Log("sender = " + sender);
        }
        // The foreach casts each object to string, so a message of another type throws
        // InvalidCastException.
        foreach(string message in messages) {
            Debug.Log("message = " + message);
        }
    }

    public void OnPrivateMessage(string sender, object message, string channelName) {
        Debug.Log("PhotonChatTest OnPrivateMessage channelName = " + channelName + " sender = " + sender + " message = " + message);
    }

    public void OnSubscribed(string[] channels, bool[] results) {
        Debug.Log("PhotonChatTest OnSubscribed");
        foreach (string channelName in channels) {
            Debug.Log(channelName);
        }
        foreach (bool result in results) {
            Debug.Log(result);
        }

        // This runs on every subscribe callback whatever the per-channel results were, so each
        // callback posts once to channelA.
        ChatClient.PublishMessage("channelA", "So Long, and Thanks for All the Fish!");
        Debug.Log("PhotonChatTest OnSubscribed End####");
    }

    public void OnUnsubscribed(string[] channels) {
        Debug.Log("PhotonChatTest OnUnsubscribed");
        foreach (string channelName in channels) {
            Debug.Log(channelName);
        }

        Debug.Log("PhotonChatTest OnUnsubscribed End####");
    }

    public void OnStatusUpdate(string user, int status, bool gotMessage, object message) {
        Debug.Log("PhotonChatTest OnStatusUpdate user = " + user + " status = " + status + " gotMessage = " + gotMessage + " message = " + message);
    }

    #endregion
}
