/// <summary>
/// One card of a hand. The card's display selects and locks this same object; two CardObjects of one
/// value are equal, so a new one finds its twin in a list.
/// </summary>
public class CardObject {

	public readonly int cardValue;
	public bool selected;
	private bool _locked;

	public CardObject(int cardValue) {
		this.cardValue = cardValue;
	}

	/// <summary>
	/// Locked cards are sorted to the start of the hand.
	/// </summary>
	public void SetLock(bool locked) {
		_locked = locked;
	}

	public bool isLocked() {
		return _locked;
	}

	public override bool Equals(object obj) {
		CardObject other = obj as CardObject;
		return other != null && other.cardValue == cardValue;
	}

	public override int GetHashCode() {
		return cardValue;
	}
}
