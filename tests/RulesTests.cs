/*
 * Checks Big2Rules scoring and move checks, the penalty for cards left, and the deck's deals
 * against fixed cases. A five-card score is 100 times its kind (1 straight up to 5 straight flush)
 * plus a height. For straights and straight flushes the height is the top card's value, with a 2
 * counting highest. For a flush it is the top rank, and for full houses and fours it is the rank
 * of the three or four. A score of -1 means no five-card hand. canPlay is checked case by case and
 * against that score order over random hands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Code = Big2Rules.Big2ErrorCode;

// Cards are v = 4*rank + suit: 0 = 3♦, 3 = 3♠, 44 = A♦, 48 = 2♦, 51 = 2♠.
public class RulesTests {

	/// <summary>
	/// Ordered so that Kinds[k - 1] checks kind k, the score's hundreds digit.
	/// </summary>
	static readonly Func<int[], int>[] Kinds = { Big2Rules.isStraight, Big2Rules.isFlush, Big2Rules.isFullHouse, Big2Rules.isFourOfAKind, Big2Rules.isStraightFlush };

	[Theory]
	[InlineData(new[] { 28, 33, 38, 43, 44 }, 144)]	// 10-J-Q-K-A
	[InlineData(new[] { 48, 1, 44, 4, 8 }, 148)]		// A-2-3-4-5 ranks by its 2
	[InlineData(new[] { 1, 4, 8, 12, 49 }, 149)]		// 2-3-4-5-6 too
	[InlineData(new[] { 32, 37, 42, 47, 48 }, -1)]		// J-Q-K-A-2
	[InlineData(new[] { 0, 4, 40, 45, 50 }, -1)]		// K-A-2-3-4
	[InlineData(new[] { 0, 8, 16, 24, 44 }, 211)]		// flush, by its top rank
	[InlineData(new[] { 40, 0, 41, 1, 42 }, 310)]		// kings full
	[InlineData(new[] { 0, 1, 2, 40, 41 }, 300)]		// threes full
	[InlineData(new[] { 0, 1, 2, 3, 51 }, 400)]
	[InlineData(new[] { 0, 44, 45, 46, 47 }, 411)]
	[InlineData(new[] { 2, 6, 10, 46, 50 }, 550)]		// straight flush A-2-3-4-5
	[InlineData(new[] { 0, 1, 4, 5, 8 }, -1)]			// two pairs
	[InlineData(new[] { 0, 1, 2, 3 }, -1)]
	public void FiveCardHandsScoreByKindThenHeight(int[] cards, int score) {
		Assert.Equal(score, Big2Rules.scoreForFiveCards(cards));
		Assert.Equal(score >= 0, Big2Rules.ValidMove(cards));
		for (int k = 1; k <= 5; k++) {
			// Each checker gives the full score only for its own kind and -1 otherwise: 550 comes
			// from isStraightFlush alone, while isStraight and isFlush give -1 for those cards.
			Assert.Equal(score >= 0 && score / 100 == k ? score : -1, Kinds[k - 1](cards));
		}
	}

	[Theory]
	[InlineData(new[] { 40, 0, 41, 1, 42 }, 0)]
	[InlineData(new[] { 0, 1, 2, 40, 41 }, 10)]
	[InlineData(new[] { 0, 1, 2, 3, 51 }, -1)]
	public void PairRankForFullHouseIsTheRankOfItsTwo(int[] cards, int rank) {
		// Kings full, with a pair of threes, gives 0; threes full, with a pair of kings, gives 10.
		// Four of a kind has no pair and gives -1.
		Assert.Equal(rank, Big2Rules.pairRankForFullHouse(cards));
	}

	[Theory]
	[InlineData(null, null, Code.WaShiCannotPass)]
	[InlineData(new int[0], new[] { 51 }, Code.NoError)]
	[InlineData(new[] { 0, 1, 2, 3 }, null, Code.InvalidPokerHand)]
	[InlineData(new[] { 51 }, null, Code.NoError)]
	[InlineData(new[] { 0, 1 }, new[] { 51 }, Code.WrongNumberOfCards)]
	[InlineData(new[] { 50 }, new[] { 51 }, Code.CannotBeatMove)]
	[InlineData(new[] { 4, 7 }, new[] { 5, 6 }, Code.NoError)]
	[InlineData(new[] { 0, 1, 2 }, new[] { 4, 5, 6 }, Code.CannotBeatMove)]
	[InlineData(new[] { 2, 18, 34, 46, 50 }, new[] { 3, 15, 35, 47, 51 }, Code.NoError)]		// flush: ranks before suit
	[InlineData(new[] { 3, 15, 35, 47, 51 }, new[] { 2, 18, 34, 46, 50 }, Code.CannotBeatMove)]
	[InlineData(new[] { 4, 8, 16, 24, 44 }, new[] { 3, 11, 19, 27, 47 }, Code.NoError)]		// down to the lowest rank
	[InlineData(new[] { 1, 9, 17, 25, 45 }, new[] { 0, 8, 16, 24, 44 }, Code.NoError)]		// same ranks: suit
	[InlineData(new[] { 2, 6, 10, 46, 50 }, new[] { 31, 35, 39, 43, 47 }, Code.NoError)]	// A-2-3-4-5 over 10-J-Q-K-A
	public void CanPlayAnswersEachCase(int[] cards, int[] table, Code code) {
		// Null cards on a null table give WaShiCannotPass, while an empty array against a table
		// gives NoError. Equal-sized plays of one rank compare their top card: 50 loses to 51, and
		// the pair 4,7 beats 5,6 by its 7.
		Assert.Equal(code, Big2Rules.canPlay(cards, table));
	}

	[Fact]
	public void AHigherFiveCardScoreAlwaysBeatsALowerOne() {
		// The fixed seed brings up the same 600 hands on every run.
		System.Random random = new System.Random(1);
		List<int[]> hands = new List<int[]>();
		while (hands.Count < 600) {
			// Random sort keys shuffle the 52 cards. The first five form a hand, which is kept
			// only if it scores.
			int[] hand = Enumerable.Range(0, 52).OrderBy(c => random.Next()).Take(5).ToArray();
			if (Big2Rules.scoreForFiveCards(hand) >= 0) {
				hands.Add(hand);
			}
		}
		foreach (int[] a in hands) {
			foreach (int[] b in hands) {
				int sa = Big2Rules.scoreForFiveCards(a), sb = Big2Rules.scoreForFiveCards(b);
				bool ab = Big2Rules.canPlay(a, b) == Code.NoError, ba = Big2Rules.canPlay(b, a) == Code.NoError;
				if (sa > sb) {
					// The higher score must beat the lower hand and must never be beaten by it.
					Assert.True(ab && !ba);
				} else if (sa == sb && !a.Intersect(b).Any()) {
					// Equal scores on disjoint cards must go exactly one way, as two flushes of
					// the same ranks are split by suit. Pairs of hands that share a card, such as
					// a hand against itself, are skipped.
					Assert.True(ab != ba);
				}
			}
		}
	}

	// Each tutorial step's hand holds only the hands it expects; where two qualify, the one the step
	// accepts (card at index is card) beats the other.
	[Theory]
	[InlineData(new[] { 0, 2, 4, 6, 8, 33, 37, 42, 45, 51 }, 0, 4, -1, 0)]		// the four A-2-3-4-5s
	[InlineData(new[] { 0, 2, 5, 6, 8, 9, 33, 37, 42, 45, 51 }, 1, 1, -1, 0)]
	[InlineData(new[] { 2, 3, 15, 18, 34, 35, 46, 47, 50, 51 }, 1, 2, 1, 18)]
	[InlineData(new[] { 2, 3, 15, 18, 34, 35, 44, 45, 46, 47 }, 3, 6, -1, 0)]
	[InlineData(new[] { 2, 6, 10, 31, 35, 39, 43, 46, 47, 50 }, 4, 2, 0, 2)]
	public void TutorialHandsHoldWhatTheirStepAsks(int[] hand, int kind, int count, int index, int card) {
		List<int[]> found = new List<int[]>();
		// Bit i of m picks card i, so m walks all 2^n subsets (1024 for ten cards) and keeps the
		// five-card subsets of the asked kind.
		for (int m = 0; m < 1 << hand.Length; m++) {
			int[] cards = hand.Where((c, i) => (m >> i & 1) == 1).ToArray();
			if (cards.Length == 5 && Kinds[kind](cards) > 0) {
				found.Add(cards);
			}
		}
		Assert.Equal(count, found.Count);
		if (index >= 0) {
			// Single fails unless exactly one found hand beats every other. In the third case, the
			// better of the two flushes must hold 18 at index 1.
			int[] best = found.Single(a => found.All(b => a == b || Big2Rules.canPlay(a, b) == Code.NoError));
			Assert.Equal(card, best[index]);
		}
	}

	[Theory]
	[InlineData(7, 7)]
	[InlineData(8, 16)]
	[InlineData(10, 30)]
	[InlineData(12, 36)]
	[InlineData(13, 52)]
	public void PenaltyGrowsWithCardsLeft(int cardsLeft, int penalty) {
		// The penalty is the count times a factor: ×1 at 7, ×2 at 8, ×3 at 10 and 12, ×4 at 13.
		Assert.Equal(penalty, Big2Rules.scoreForCardsLeft(cardsLeft));
	}

	[Fact]
	public void EachDealIsAFreshShuffleIntoFourHandsOf13() {
		DeckOfCards deck = new DeckOfCards();
		int[,] first = deck.getHands(4, 13);
		// Two deals come from one deck. The first must hold each of 0 to 51 once in a 4 × 13
		// array, and the second must differ from it, so each call shuffles anew.
		int[,] second = deck.getHands(4, 13);
		Assert.Equal(new[] { 4, 13 }, new[] { first.GetLength(0), first.GetLength(1) });
		Assert.Equal(Enumerable.Range(0, 52), first.Cast<int>().OrderBy(c => c));
		Assert.NotEqual(first.Cast<int>(), second.Cast<int>());
	}
}
