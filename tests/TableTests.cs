/*
 * Plays a hand against three bots on the host's table scene, then tests the local server with
 * moves sent straight to it and with saved games. Settings and Saved write the preferences file
 * through Play's prepare hook before the host starts. Saved also adds a GameState, serialized with
 * BinaryFormatter and Base64, as one tab-separated line. Seat 0 is the user ("You"). The bots are
 * read through Seat1 to Seat3, and scores through the score card's first row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>
/// The game against three bots on the host's table scene, the local server's move check and scoring, and a saved
/// game resumed. Cards are v = 4*rank + suit: 0 = 3♦, 4 = 4♦, 51 = 2♠.
/// </summary>
public class TableTests {
	/// <summary>Fast bots, and the leave dialog instead of saving at once.</summary>
	static void Settings(string prefs) { File.WriteAllText(prefs, "BotLevel\t0\nAutoSave\t0\n"); }

	/// <summary>A saved game in the preferences, as the local server saves it.</summary>
	static Action<string> Saved(int turn, int lastWinner, int[][] hands, int[][] table = null, int round = 1) {
		// The returned action becomes Play's prepare argument, so the save is in place when the
		// host reads its preferences.
		return prefs => {
			// Without a table, all four seats get null. A null seat stays null, while an empty
			// array becomes an empty list.
			GameState gs = new GameState {
				scores = new int[4], round = round, inGame = true, lastWinner = lastWinner, turn = turn,
				hands = hands.Select(h => new List<int>(h)).ToArray(),
				tableCards = (table ?? new int[4][]).Select(c => c == null ? null : new List<int>(c)).ToArray()
			};
			MemoryStream m = new MemoryStream();
			new BinaryFormatter().Serialize(m, gs);
			// Settings rewrites the file first, and the save line is then appended after it.
			Settings(prefs);
			File.AppendAllText(prefs, "GameState\t" + Convert.ToBase64String(m.ToArray()) + "\n");
		};
	}

	static UserGamePlayer Me { get { return GameObject.Find("You").GetComponent<UserGamePlayer>(); } }
	static string Text(string path) { return GameObject.Find(path).GetComponent<TextMesh>().text; }
	/// <summary>
	/// Skips the hand UI and sends a move for any seat straight to the local client, so the
	/// server's own checks answer it.
	/// </summary>
	static void Send(int seat, params int[] cards) { GameObject.Find("13LocalMultiClient").GetComponent<LocalMultiPeerClient>().SendMove(cards, seat); }
	/// <summary>
	/// Finds the hand object showing this card; First throws if none does.
	/// </summary>
	static string Card(CardObject c) { return GameObject.Find("5inHAND").transform.Cast<Transform>().First(t => t.GetComponent<CardObjectUI>()._card == c).name; }

	[Fact]
	public void AHandAgainstBotsIsDealtPlayedAndScored() {
		using (Play p = new Play(null, Settings)) {
			p.Do("wait 1", "tap SinglePlayer");
			Assert.True(p.Until(() => GameObject.Find("Ready") != null));
			p.Do("tap Ready");
			Assert.True(p.Until(() => Me.myCards.Count == 13));
			Assert.Equal(13, GameObject.Find("5inHAND").transform.childCount);
			Assert.True(p.Until(Me.IsMyTurn));
			// Picks a card of a different rank from the first, so the two tapped cards form no
			// pair and no valid hand.
			CardObject other = Me.myCards.First(c => c.cardValue / 4 != Me.myCards[0].cardValue / 4);
			p.Do("tap " + Card(Me.myCards[0]), "tap " + Card(other), "tap Play");
			Assert.Equal("That is not a valid hand.", Text("Toast/Message"));
			Assert.Equal(13, Me.myCards.Count);
			p.Do("tap Hint", "tap Play");
			Assert.False(Me.IsMyTurn(), "a valid move passes the turn");
			Assert.True(p.Until(() => Text("Seat1/CardsLeft/Count") != "13"), "the next bot answers");
			// Plays the hint on each of the user's turns until the hand ends, while the bots move
			// during the waits.
			while (!Me._connector.gameOver) {
				p.Until(() => Me.IsMyTurn() || Me._connector.gameOver, 20);
				if (Me.IsMyTurn()) p.Do("tap Hint", "tap Play");
			}
			Assert.True(p.Until(() => GameObject.Find("Rows/0TableRow") != null && Text("Rows/0TableRow/Round") == "2", 15));
			// A hand's scores sum to zero across the four seats.
			Assert.Equal(0, Enumerable.Range(0, 4).Sum(i => int.Parse(Text("Rows/0TableRow/Score" + i))));
			p.Do("tap Ready");
			Assert.True(p.Until(() => Me.myCards.Count == 13), "Ready deals the next hand");
		}
	}

	/// <summary>A first deal: seat k holds the 13 cards of suit k, so the user (♦) holds 3♦.</summary>
	static int[][] BySuit { get { return Enumerable.Range(0, 4).Select(k => Enumerable.Range(0, 13).Select(r => 4 * r + k).ToArray()).ToArray(); } }

	[Fact]
	public void TheLocalServerRefusesWhatTheRulesForbid() {
		// In a first deal (lastWinner -1), seat 0 holds all the diamonds. 4♦ alone lacks 3♦, 3♣
		// (1) is not in seat 0's hand, an empty move breaks the rules, and seat 1 out of turn
		// changes nothing. 3♦ alone is played.
		using (Play p = new Play(null, Saved(0, -1, BySuit))) {
			p.Do("wait 1", "tap SinglePlayer", "wait 1");
			Send(0, 4);
			Assert.Contains("No 3 of D", Text("Toast/Message"));
			Send(0, 0, 1);
			Assert.Contains("does not have this card", Text("Toast/Message"));
			Send(0);
			Assert.Contains("Big 2 Rules violation", Text("Toast/Message"));
			Send(1, 1);
			Assert.Equal("13", Text("Seat1/CardsLeft/Count"));
			Send(0, 0);
			Assert.Equal("3D", GameObject.Find("You/Played/Slot2").GetComponent<SpriteRenderer>().sprite.name);
		}
	}

	[Fact]
	public void ASingleBelowYourHighestWhenTheNextHasOneCardPaysForAll() {
		// Seat 0 leads 4♦ while holding the higher 20 and 30, and seat 1 holds only 2♠, which then
		// wins. The 7 that seat 0 pays matches the 2, 2 and 3 cards left at seats 0, 2 and 3, and
		// seats 2 and 3 pay nothing.
		int[][] hands = { new[] { 4, 20, 30 }, new[] { 51 }, new[] { 10, 11 }, new[] { 12, 13, 14 } };
		using (Play p = new Play(null, Saved(0, 0, hands, null, 2))) {
			p.Do("wait 1", "tap SinglePlayer", "wait 1");
			Send(0, 4);
			Assert.True(p.Until(() => GameObject.Find("Rows/0TableRow/Score1") != null && Text("Rows/0TableRow/Score1") == "7", 10));
			Assert.Equal(new[] { "-7", "7", "0", "0" }, Enumerable.Range(0, 4).Select(i => Text("Rows/0TableRow/Score" + i)));
		}
	}

	[Fact]
	public void PlayingAgainWhileAMoveAwaitsConfirmationKeepsThatMove() {
		int[][] hands = { new[] { 4, 20, 30 }, new[] { 51 }, new[] { 10, 11 }, new[] { 12, 13, 14 } };
		using (Play p = new Play(null, Saved(0, 0, hands, null, 2))) {
			// The second Play comes before the first move is confirmed and is refused with a
			// toast. After Alert.Yes, only the one move has been played, taking 3 cards down to 2.
			p.Do("wait 1", "tap SinglePlayer", "wait 4", "tap Resume", "tap 4D", "tap Play", "tap Play");
			Assert.Equal("Your last move is still being checked.", Text("Toast/Message"));
			p.Do("tap Alert.Yes");
			Assert.Equal(2, Me.myCards.Count);
		}
	}

	[Fact]
	public void AfterLeadingADealTheLaterTurnsHaveTheNormalMoveTime() {
		// The user's only card ends the hand at once, so the user is the last winner and leads the
		// next deal.
		int[][] hands = { new[] { 4 }, new[] { 1, 5, 9 }, new[] { 2, 6 }, new[] { 3, 7, 11 } };
		using (Play p = new Play(null, Saved(0, 0, hands, null, 2))) {
			p.Do("wait 1", "tap SinglePlayer", "wait 4", "tap Resume", "tap 4D", "tap Play");
			Assert.True(p.Until(() => GameObject.Find("Ready") != null, 15));
			p.Do("tap Ready");
			Assert.True(p.Until(() => Me.myCards.Count == 13 && Me.IsMyTurn()), "the last winner leads the deal");
			p.Do("tap Hint", "tap Play");
			Assert.True(p.Until(Me.IsMyTurn));
			p.Do("wait 3");
			// 12 s of 15 left, not 27 of 30
			Assert.InRange(GameObject.Find("You/TurnBar").GetComponent<SpriteRenderer>().material.GetFloat("_Fraction"), 0.75f, 0.85f);
		}
	}

	[Fact]
	public void AGameSavedMidHandResumesWhereItWasLeft() {
		int[][] hands = { new[] { 5, 25, 33, 40 }, new[] { 1, 9, 17 }, new[] { 2, 14 }, new[] { 3, 15, 27, 35 } };
		int[][] table = { null, new int[0], new[] { 10 }, new[] { 21 } };
		using (Play p = new Play(null, Saved(0, 2, hands, table, 2))) {
			// AutoSave 0 in Settings brings up the leave dialog. Alert.Yes then leaves for the
			// menu, and tapping SinglePlayer again must bring back the same hand, counts and last
			// play.
			p.Do("wait 1", "tap SinglePlayer", "wait 4", "tap Leave", "tap Alert.Yes", "wait 2");
			Assert.Equal("02Menu2_02", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			p.Do("tap SinglePlayer", "wait 4");
			Assert.Equal(hands[0], Me.myCards.Select(c => c.cardValue));
			Assert.Equal(new[] { "3", "2", "4" }, Enumerable.Range(1, 3).Select(i => Text("Seat" + i + "/CardsLeft/Count")));
			// Seat 3's 21 is 8♣, the card to beat: 4♣ (5) falls short and 9♣ (25) beats it.
			Assert.Equal("8C", GameObject.Find("Seat3/Played/Slot2").GetComponent<SpriteRenderer>().sprite.name);
			p.Do("tap Resume");
			Assert.True(Me.IsMyTurn());
			p.Do("tap 4C", "tap Play");
			Assert.Contains("does not beat", Text("Toast/Message"));
			p.Do("tap 9C", "tap Play");
			// One card played leaves 3 of 4, and the turn passes on.
			Assert.Equal(3, Me.myCards.Count);
			Assert.False(Me.IsMyTurn());
		}
	}
}
