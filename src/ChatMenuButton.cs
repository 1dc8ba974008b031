using UnityEngine;

/// <summary>
/// Opens or closes the table chat. While a message waits unread it blinks (_blink shown).
/// </summary>
public class ChatMenuButton : MonoBehaviour {
	public ChatMenuScript _chatMenu;
	public GameObject _blink;

	public void StartBlinking () {
		_blink.SetActive (true);
	}

	public void StopBlinking () {
		_blink.SetActive (false);
	}

	void OnMouseUpAsButton () {
		if (_chatMenu.GetComponent<Animator> ().GetBool ("HIT")) {
			_chatMenu.HideChatWindow ();
		} else {
			_chatMenu.ShowChatWindow ();
		}
	}
}
