/// <summary>
/// The rules of the game over card values v = 4*rank + suit (rank 0 is a 3 … 11 an A, 12 a 2; suit 0 is
/// diamonds … 3 spades). Every method is pure and takes the cards in any order, so bots may call them
/// from their worker threads.
/// </summary>
public static class Big2Rules {

	public enum Big2ErrorCode {
		NoError = 0,
		WaShiCannotPass,
		InvalidPokerHand,
		WrongNumberOfCards,
		CannotBeatMove
	}

	public static int getRank(int card) {
		return card / 4;
	}

	public static int getSuit(int card) {
		return card % 4;
	}

	/// <summary>
	/// The higher card's value for two cards of one rank, else -1.
	/// </summary>
	public static int isPair(int[] cards) {
		if (cards.Length != 2 || getRank(cards[0]) != getRank(cards[1])) {
			return -1;
		}
		return System.Math.Max(cards[0], cards[1]);
	}

	/// <summary>
	/// The highest card's value for exactly three cards of one rank, else -1.
	/// </summary>
	public static int isThreeOfAKind(int[] cards) {
		if (cards.Length != 3 || getRank(cards[0]) != getRank(cards[1]) || getRank(cards[0]) != getRank(cards[2])) {
			return -1;
		}
		return System.Math.Max(cards[0], System.Math.Max(cards[1], cards[2]));
	}

	/// <summary>
	/// -1 unless five cards make a hand. Each kind has its own hundred: straight 100 + top card, flush
	/// 200 + top rank, full house 300 + rank of the three, four of a kind 400 + its rank, straight flush
	/// 500 + top card. A higher score always beats a lower one; two flushes of the same top rank are
	/// told apart by canPlay. The 2 is the top card of A-2-3-4-5 and 2-3-4-5-6; J-Q-K-A-2 is no straight.
	/// </summary>
	public static int scoreForFiveCards(int[] cards) {
		if (cards.Length != 5) {
			return -1;
		}
		int[] c = (int[])cards.Clone();
		System.Array.Sort(c);
		int r0 = c[0] / 4, r1 = c[1] / 4, r2 = c[2] / 4, r3 = c[3] / 4, r4 = c[4] / 4;
		if (r0 == r3 || r1 == r4) {
			return 400 + r2;
		}
		if ((r0 == r2 && r3 == r4) || (r0 == r1 && r2 == r4)) {
			return 300 + r2;
		}
		if (r0 == r1 || r1 == r2 || r2 == r3 || r3 == r4) {
			return -1;
		}
		bool flush = c[0] % 4 == c[4] % 4 && c[1] % 4 == c[4] % 4 && c[2] % 4 == c[4] % 4 && c[3] % 4 == c[4] % 4;
		bool straight = (r4 - r0 == 4 && r4 != 12) || (r4 == 12 && r2 == 2 && (r3 == 3 || r3 == 11));
		if (straight) {
			return (flush ? 500 : 100) + c[4];
		}
		return flush ? 200 + r4 : -1;
	}

	public static int isStraight(int[] cards) {
		return scoreOfKind(cards, 1);
	}

	public static int isFlush(int[] cards) {
		return scoreOfKind(cards, 2);
	}

	public static int isFullHouse(int[] cards) {
		return scoreOfKind(cards, 3);
	}

	public static int isFourOfAKind(int[] cards) {
		return scoreOfKind(cards, 4);
	}

	public static int isStraightFlush(int[] cards) {
		return scoreOfKind(cards, 5);
	}

	static int scoreOfKind(int[] cards, int kind) {
		int score = scoreForFiveCards(cards);
		return score / 100 == kind ? score : -1;
	}

	/// <summary>
	/// The rank of the two cards beside the three of a full house, else -1.
	/// </summary>
	public static int pairRankForFullHouse(int[] cards) {
		if (isFullHouse(cards) < 0) {
			return -1;
		}
		int[] c = (int[])cards.Clone();
		System.Array.Sort(c);
		return getRank(c[0]) == getRank(c[2]) ? getRank(c[4]) : getRank(c[0]);
	}

	/// <summary>
	/// What a loser pays for the cards left: one a card below 8, two from 8, three from 10, four with all 13.
	/// </summary>
	public static int scoreForCardsLeft(int cardsLeft) {
		if (cardsLeft == 13) {
			return 4 * cardsLeft;
		}
		if (cardsLeft >= 10) {
			return 3 * cardsLeft;
		}
		if (cardsLeft >= 8) {
			return 2 * cardsLeft;
		}
		return cardsLeft;
	}

	/// <summary>
	/// A single, a pair, a three of a kind or a five-card hand.
	/// </summary>
	public static bool ValidMove(int[] cards) {
		return scoreForMove(cards) >= 0;
	}

	/// <summary>
	/// Whether cards may follow moveToBeat; no cards is a pass, and a null or empty moveToBeat is a free
	/// lead. That card 0 opens the first hand is checked by the callers.
	/// </summary>
	public static Big2ErrorCode canPlay(int[] cards, int[] moveToBeat) {
		bool freeLead = moveToBeat == null || moveToBeat.Length == 0;
		if (cards == null || cards.Length == 0) {
			return freeLead ? Big2ErrorCode.WaShiCannotPass : Big2ErrorCode.NoError;
		}
		int score = scoreForMove(cards);
		if (score < 0) {
			return Big2ErrorCode.InvalidPokerHand;
		}
		if (freeLead) {
			return Big2ErrorCode.NoError;
		}
		if (cards.Length != moveToBeat.Length) {
			return Big2ErrorCode.WrongNumberOfCards;
		}
		int scoreToBeat = scoreForMove(moveToBeat);
		if (score > scoreToBeat) {
			return Big2ErrorCode.NoError;
		}
		if (score == scoreToBeat && score / 100 == 2) {
			// Flushes of one top rank: the next ranks down decide, then the suit.
			int[] c = (int[])cards.Clone();
			int[] t = (int[])moveToBeat.Clone();
			System.Array.Sort(c);
			System.Array.Sort(t);
			for (int i = 3; i >= 0; i--) {
				if (getRank(c[i]) != getRank(t[i])) {
					return getRank(c[i]) > getRank(t[i]) ? Big2ErrorCode.NoError : Big2ErrorCode.CannotBeatMove;
				}
			}
			if (getSuit(c[0]) > getSuit(t[0])) {
				return Big2ErrorCode.NoError;
			}
		}
		return Big2ErrorCode.CannotBeatMove;
	}

	static int scoreForMove(int[] cards) {
		switch (cards.Length) {
		case 1:
			return cards[0];
		case 2:
			return isPair(cards);
		case 3:
			return isThreeOfAKind(cards);
		case 5:
			return scoreForFiveCards(cards);
		default:
			return -1;
		}
	}
}
