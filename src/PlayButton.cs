using UnityEngine;

/// <summary>
/// Sends the selected cards as the player's move. While deactivated it shows _offSprite and ignores taps.
/// </summary>
public class PlayButton : MonoBehaviour {
	public UserGamePlayer _userPlayer;
	public Sprite _onSprite;
	public Sprite _offSprite;
	private bool _active;

	public void ActivateButton () {
		SetOn (true);
	}

	public void DeActivateButton () {
		SetOn (false);
	}

	void SetOn (bool on) {
		_active = on;
		GetComponent<SpriteRenderer> ().sprite = on ? _onSprite : _offSprite;
	}

	void OnMouseUpAsButton () {
		if (_active) {
			Send ();
		}
	}

	protected virtual void Send () {
		_userPlayer.SendMove ();
	}
}
