/// <summary>
/// A chat line received at the table, with the player who sent it.
/// </summary>
public class ChatMessageObject {
	public UserInfo sender;
	public string message;

	public ChatMessageObject(UserInfo sender, string message) {
		this.sender = sender;
		this.message = message;
	}
}
