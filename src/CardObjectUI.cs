using UnityEngine;

/// <summary>
/// A card of the player's hand, made by CardsFactory for one CardObject of the hand. A tap selects or
/// deselects that same CardObject; _selectedMark shows the selection.
/// </summary>
public class CardObjectUI : MonoBehaviour {
	public CardObject _card;
	public GameObject _selectedMark;

	void Start () {
		_selectedMark.SetActive (_card.selected);
	}

	void OnMouseDown () {
		SetSelected (!_card.selected);
	}

	public int getCardValue () {
		return _card.cardValue;
	}

	public bool isLocked () {
		return _card.isLocked ();
	}

	public void Select () {
		SetSelected (true);
	}

	public void deselect () {
		SetSelected (false);
	}

	void SetSelected (bool selected) {
		_card.selected = selected;
		_selectedMark.SetActive (selected);
	}
}
