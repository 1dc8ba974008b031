using UnityEngine;

/// <summary>
/// Makes the card objects of the hand and gives the card sprites. A card is named by rank and suit: "3".."10",
/// "J", "Q", "K", "A", "2" then "D", "C", "H", "S" (value 4*rank + suit), e.g. "3D", "10S", "2S". Art is
/// blank, so every sprite is a placeholder of its card's name.
/// </summary>
public class CardsFactory : MonoBehaviour {
	private static CardsFactory instance;
	private static readonly string[] ranks = { "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A", "2" };

	/// <summary>
	/// A SpriteRenderer and a CardObjectUI on a tappable object.
	/// </summary>
	public GameObject cardPrefab;
	public Transform _hand;
	public Sprite[] miniCardSprites;
	private Sprite[] cardSprites;

	void Awake () {
		instance = this;
		cardSprites = new Sprite[52];
		miniCardSprites = new Sprite[52];
		for (int i = 0; i < 52; i++) {
			cardSprites[i] = new Sprite (CardName (i));
			miniCardSprites[i] = new Sprite (CardName (i));
		}
	}

	public static CardsFactory Instance () {
		return instance;
	}

	static string CardName (int card) {
		return ranks[Big2Rules.getRank (card)] + "DCHS"[Big2Rules.getSuit (card)];
	}

	public Sprite getSpriteForCard (int card) {
		return cardSprites[card];
	}

	public Sprite getMiniSpriteForCard (int card) {
		return miniCardSprites[card];
	}

	/// <summary>
	/// A new card object under _hand, linked to this CardObject.
	/// </summary>
	public CardObjectUI createCard (CardObject card) {
		GameObject go = Instantiate (cardPrefab) as GameObject;
		go.name = CardName (card.cardValue);
		go.transform.parent = _hand;
		go.GetComponent<SpriteRenderer> ().sprite = cardSprites[card.cardValue];
		CardObjectUI cui = go.GetComponent<CardObjectUI> ();
		cui._card = card;
		return cui;
	}
}
