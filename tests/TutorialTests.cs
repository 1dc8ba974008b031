/*
 * Plays the How to Play screens through Play's commands and checks the Basics pages, the
 * tutorial's scripted hands and a topic that reuses the hand already dealt. Cards are tapped by
 * name and submitted with Play, and results are read from toast and demo text or from the hand's
 * children.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>How to play: the Basics pages forward and back, and the tutorial's scripted steps. A card in the hand is named rank then suit, e.g. 3D.</summary>
public class TutorialTests {
	/// <summary>
	/// Returns null instead of failing when nothing is found, which lets a test assert that a
	/// message is absent.
	/// </summary>
	static string Text(string path) {
		GameObject go = GameObject.Find(path);
		return go == null ? null : go.GetComponent<TextMesh>().text;
	}

	/// <summary>
	/// Turns a space-separated hand into one tap per card followed by a tap on Play, so "3D 3H"
	/// becomes tap 3D, tap 3H, tap Play.
	/// </summary>
	static string[] Tap(string cards) { return cards.Split(' ').Select(c => "tap " + c).Concat(new[] { "tap Play" }).ToArray(); }

	[Fact]
	public void EachStepRefusesAWrongMoveWithItsMessageAndDealsTheNextHandAfterTheRightOne() {
		// a wrong move, its message, the right move, and what the next hand asks for
		string[][] steps = {
			new[] { "3D 3H", "Not a straight", "3D 4D 5D AC 2S", "How about a Flush" },
			new[] { "3D 4C 5D AC 2S", "A flush is 5 cards of the same suit", "4C 5C JC QC AC", "now play the higher Flush" },
			new[] { "3S 6S JS AS 2S", "Flush are ranked by card ranks before suit, try again", "3H 7H JH AH 2H", "playing a Four of a Kind" },
			new[] { "AD AC", "Not four of a kind", "AD AC AH AS 3H", "Play the higher straight flush" },
			new[] { "10S JS QS KS AS", "Straights are ranked by card ranks before suit, try again", "3H 4H 5H AH 2H", "Nice! You are ready to move on!" },
		};
		using (Play p = new Play()) {
			p.Do("wait 1", "tap HowToPlay", "wait 0.5", "tap Basics");
			// Going Next then Back twice must land on the first Basics page each time.
			for (int visit = 0; visit < 2; visit++) {
				p.Do("tap Next", "tap Back");
				Assert.NotNull(Play.Find("Basics1"));
			}
			p.Do("tap Topics", "tap Advanced", "tap Try", "tap Play", "wait 2.5");
			Assert.Equal("Playing a Straight", Text("DemoServer/Line2"));
			foreach (string[] s in steps) {
				p.Do(Tap(s[0]));
				Assert.Equal(s[1], Text("Toast/Message"));
				p.Do(Tap(s[2]));
				// The wait comes before the demo's next prompt is compared.
				p.Do("wait 1.5");
				Assert.Equal(s[3], Text("DemoServer/Line2"));
			}
			p.Do("tap Quit", "wait 1.5", "tap Topics", "tap MainMenu", "wait 0.5");
			Assert.Equal("02Menu2_02", SceneManager.GetActiveScene().name);
		}
	}

	[Fact]
	public void ATopicDealingTheHandAlreadyShownPlaysTheTappedCard() {
		using (Play p = new Play()) {
			p.Do("wait 1", "tap HowToPlay", "wait 0.5", "tap Advanced", "tap Try", "tap Play", "wait 2.5", "tap Interface", "wait 1.5", "tap Shortcuts", "wait 1.5", "tap 3D", "tap Play");
			Assert.Null(Text("Toast/Message"));
			// The tapped card counts as played because 3D is no longer a child of the hand.
			Assert.DoesNotContain(Play.Find("5inHAND").transform.Cast<Transform>(), t => t.name == "3D");
		}
	}
}
