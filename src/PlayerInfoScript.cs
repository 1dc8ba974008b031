using UnityEngine;

/// <summary>
/// A seat on the score card or in the waiting room: name, headshot, score, games played and chosen
/// power-ups. _seated holds what shows only while someone sits there.
/// </summary>
public class PlayerInfoScript : MonoBehaviour {
	public GameObject _seated;
	public TextMesh _nameMesh;
	public SpriteRenderer _headshotRenderer;
	public TextMesh _scoreMesh;
	public TextMesh _playedMesh;
	public UserPregameItems _pregameItems;

	/// <summary>
	/// Null or position -1 is an empty seat.
	/// </summary>
	public void SetGamePlayer (GamePlayer player) {
		if (player == null) {
			SetSeat (false, "", null, 0, 0);
		} else {
			SetSeat (player.position != -1, player.alias, player.sprite, player.score, player.played);
		}
	}

	/// <summary>
	/// Null is an empty seat.
	/// </summary>
	public void SetUserInfo (UserInfo info) {
		if (info == null) {
			SetSeat (false, "", null, 0, 0);
		} else {
			SetSeat (true, info.alias, info.sprite, info.score, info.played);
		}
	}

	void SetSeat (bool seated, string alias, Sprite sprite, int score, int played) {
		_seated.SetActive (seated);
		_nameMesh.text = alias;
		_headshotRenderer.sprite = sprite;
		SetScoreAndPlayed (score, played);
	}

	public void SetScoreAndPlayed (int score, int played) {
		_scoreMesh.text = score.ToString ();
		_playedMesh.text = played.ToString ();
	}

	public void SelectPregameItem (int itemID) {
		_pregameItems.SelectPregameObject (ItemManager.Instance ().ItemForID (itemID));
	}

	public void DeselectPregameItem (PregameItemOption option) {
		_pregameItems.DeselectPregameObject (ItemManager.Instance ().ItemForID (option._itemID));
	}

	public void DeselectAllItems () {
		_pregameItems.DeselectAllItems ();
	}
}
