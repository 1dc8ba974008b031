using UnityEngine;

/// <summary>
/// A seat's speech bubble.
/// </summary>
public class BubbleScript : MonoBehaviour {
	public TextMesh _messageText;

	public void Show (string message) {
		_messageText.text = message;
		gameObject.SetActive (true);
	}

	public void Hide () {
		gameObject.SetActive (false);
	}
}
