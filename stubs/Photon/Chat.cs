// Stand-in for the Photon Chat client: it never connects and never calls its listener back.
namespace ExitGames.Client.Photon.Chat {
	public enum ChatState { Uninitialized, Disconnected }

	public interface IChatClientListener {
		void DebugReturn(DebugLevel level, string message);
		void OnDisconnected();
		void OnConnected();
		void OnChatStateChange(ChatState state);
		void OnGetMessages(string channelName, string[] senders, object[] messages);
		void OnPrivateMessage(string sender, object message, string channelName);
		void OnSubscribed(string[] channels, bool[] results);
		void OnUnsubscribed(string[] channels);
		void OnStatusUpdate(string user, int status, bool gotMessage, object message);
	}

	public class AuthenticationValues {
		public string UserId;
		public AuthenticationValues(string userId) { UserId = userId; }
	}

	public class ChatClient {
		public string ChatRegion;
		public ChatClient(IChatClientListener listener) { }
		public void Service() { }
		/// <summary>
		/// Always false here and nothing starts; in Photon Chat, true means the connection attempt
		/// began.
		/// </summary>
		public bool Connect(string appId, string appVersion, AuthenticationValues authValues) { return false; }
		public void Disconnect() { }
		public bool AddFriends(string[] friends) { return false; }
		public bool SetOnlineStatus(int status, object message) { return false; }
		public bool Subscribe(string[] channels) { return false; }
		public bool PublishMessage(string channelName, object message) { return false; }
	}
}
