using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The settings panel of the top bar, used as a player does: each setting seen where it acts, and after a restart.
/// </summary>
public class SettingsTests {
	const string Table = "04HostMultiGamePlay4";

	[Fact]
	public void LanguageButtonChangesTheTextsAndHoldsAfterARestart() {
		using (Play p = new Play()) {
			p.Do("tap MenuButton", "tap Settings");
			Assert.Contains("ShowCardsLeftLabel \"Show cards left\"", p.Show("SettingsPanel"));
			p.Do("tap HongKong");
			Assert.Contains("ShowCardsLeftLabel \"顯示剩低幾多張牌\"", p.Show("SettingsPanel"));
			p.Do("quit");
			using (Play again = new Play(null, null, p.Prefs)) {
				again.Do("tap MenuButton", "tap Settings");
				Assert.Contains("ShowCardsLeftLabel \"顯示剩低幾多張牌\"", again.Show("SettingsPanel"));
			}
		}
	}

	[Fact]
	public void ComputerLevelReachesTheBotsAsTheSliderShows() {
		using (Play p = new Play(Table)) {
			p.Do("tap MenuButton", "tap Settings", "drag ComputerLevel -10 0");
			// level 0, the slider's left end: one simulation round a move, as the bot takes the saved level at start
			FieldInfo rounds = typeof(BotGamePlayer).GetField("_botRound", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.Equal(1, rounds.GetValue(Play.Find("Bot1").GetComponent<BotGamePlayer>()));
		}
	}

	[Fact]
	public void CardsLeftHidesTheOpponentsCountsAndHoldsAfterARestart() {
		using (Play p = new Play(Table)) {
			Assert.Contains("CardsLeft", p.Show("Seat1"));
			p.Do("tap MenuButton", "tap Settings", "tap ShowCardsLeft");
			Assert.DoesNotContain("CardsLeft", p.Show("Seat1"));
			p.Do("quit");
			using (Play again = new Play(Table, null, p.Prefs))
				Assert.DoesNotContain("CardsLeft", again.Show("Seat1"));
		}
	}
}
