/*
 * Logs each Photon Chat callback with a PhotonChatTest prefix and has no other effect. It has the
 * IChatClientListener method set but does not declare that interface, so these are plain public
 * methods. It holds no chat client and opens no connection.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;

public class PhotonChatTest : MonoBehaviour {

    #region IChatClientListener implementation

    /// <summary>
    /// At most one branch fires per call. ERROR goes to LogError, WARNING to LogWarning, INFO and
    /// ALL to Log, and any other level logs nothing.
    /// </summary>
    public void DebugReturn(DebugLevel level, string message) {
        if (level == DebugLevel.ERROR) {
            Debug.LogError("PhotonChatTest " + message);
        }
        else if (level == DebugLevel.WARNING) {
            Debug.LogWarning("PhotonChatTest " + message);
        } if (level == DebugLevel.INFO) {
            Debug.Log("PhotonChatTest " + message);
        } if (level == DebugLevel.ALL) {
            Debug.Log("PhotonChatTest " + message);
        }
    }

    public void OnDisconnected() {
        Debug.Log("PhotonChatTest OnDisconnected");
    }

    public void OnConnected() {
        Debug.Log("PhotonChatTest OnConnected");
    }

    public void OnChatStateChange(ExitGames.Client.Photon.Chat.ChatState state) {
        Debug.Log("PhotonChatTest OnChatStateChange " + state.ToString());
    }

    public void OnGetMessages(string channelName, string[] senders, object[] messages) {
        Debug.Log("PhotonChatTest OnGetMessages channelName = " + channelName);
        foreach (string sender in senders) {
            Debug.Log("sender = " + sender);
        }
        // Each element is cast to string, so a non-string message throws InvalidCastException.
        foreach (string message in messages) {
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
        // Channel names and result flags are logged in two separate passes and are not paired by
        // index.
        foreach (bool result in results) {
            Debug.Log(result);
        }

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
