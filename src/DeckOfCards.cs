using UnityEngine;

/// <summary>
/// Deals from a fresh shuffle of the 52 cards each time, with the engine's random numbers so a seeded
/// run deals the same hands.
/// </summary>
public class DeckOfCards {

	/// <summary>
	/// hands[p, i] is the i-th card of player p; cards go round the players one at a time.
	/// </summary>
	public int[,] getHands(int players, int perHand) {
		int[] deck = new int[52];
		for (int i = 0; i < deck.Length; i++) {
			deck[i] = i;
		}
		for (int i = deck.Length - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			int card = deck[i];
			deck[i] = deck[j];
			deck[j] = card;
		}
		int[,] hands = new int[players, perHand];
		for (int k = 0; k < players * perHand; k++) {
			hands[k % players, k / players] = deck[k];
		}
		return hands;
	}
}
