/*
 * Drives the running game through Play's tap, wait and drag commands, then checks the top bar's
 * shop, leaders, stats and achievement panels. Each test prepares accounts on GameServer.Current
 * first, so it can compare the on-screen text with numbers it set itself.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static AccountTests;

/// <summary>The top bar's menu and panels: shop and purchases, my stuff, leaders, stats, achievement pop-ups.</summary>
public class TopBarTests {
	/// <summary>
	/// Fetches this device's guest account and sets its points, so a later guest login starts from
	/// a known balance.
	/// </summary>
	static Account Guest(int points) {
		Account a = GameServer.Current.Accounts.Guest(SystemInfo.deviceUniqueIdentifier);
		a.Points = points;
		return a;
	}

	[Fact]
	public void APurchaseChangesTheInventoryAndThePoints() {
		using (Play p = new Play()) {
			p.Do("tap MenuButton", "tap Shop", "tap 0TableRow/Buy");
			Assert.NotNull(Play.Find("LoginOverlay"));
			Account guest = Guest(35);
			LogIn(p, "tap CancelLogin", "tap Account", "tap Guest");
			p.Do("tap Shop", "tap 0TableRow/Buy", "tap Plus", "tap Plus", "tap Plus");
			Assert.Equal("3", Text("BuyConfirmation/Quantity"));
			p.Do("tap Confirm");
			Dismiss(p, "Your purchase is complete.");
			// Three items took 35 points down to 5, so each costs 10 here, and the top bar must
			// agree with the account.
			Assert.Equal("5", Text("1TopBar/Points"));
			Assert.Equal(new[] { 5, 3 }, new[] { guest.Points, guest.Items[0] });
			p.Do("tap MyStuff");
			Assert.Equal("3", Text("TimeExtender3/Tag/Count"));
			p.Do("tap Shop", "tap 0TableRow/Buy", "tap Confirm");
			Dismiss(p, "Not enough points");
			Assert.Equal(new[] { 5, 3 }, new[] { guest.Points, ItemManager.Instance().Inventory(0) });
		}
	}

	[Fact]
	public void TheBuyQuantityStaysWithin0And99() {
		using (Play p = new Play()) {
			Guest(5000);
			LogIn(p, "tap MenuButton", "tap Account", "tap Guest");
			p.Do("tap Shop", "tap 0TableRow/Buy", "tap Minus", "tap Minus");
			Assert.Equal("0", Text("BuyConfirmation/Quantity"));
			// Sending OnMouseDown without a release holds Plus down so the quantity keeps rising,
			// and Until allows a limit of 10 for it to reach 99.
			Play.Find("Plus").SendMessage("OnMouseDown");
			Assert.True(p.Until(() => Text("BuyConfirmation/Quantity") == "99", 10));
			p.Do("wait 0.5");
			// The total after a further wait is still 990 (99 at 10 each), so holding Plus stops
			// at the cap.
			Assert.Equal("990", Text("BuyConfirmation/Total"));
		}
	}

	[Fact]
	public void LeadersFillTheirRowsFromTheAccounts() {
		using (Play p = new Play()) {
			AccountStore accounts = GameServer.Current.Accounts;
			accounts.Add("ann@example.com", "Ann", "", "").Record(40);
			Account bob = accounts.Add("bob@example.com", "Bob", "", "");
			bob.Record(30);
			bob.Record(35);
			p.Do("tap MenuButton", "tap Leaders");
			Assert.True(p.Until(() => Text("Total/Name1") == "Bob"));
			// Bob's 30 and 35 total 65, which puts him ahead of Ann's single 40, and the empty
			// third name shows that no further row is filled.
			Assert.Equal(new[] { "65", "Ann", "40", "" }, new[] { Text("Total/Score1"), Text("Total/Name2"), Text("Total/Score2"), Text("Total/Name3") });
			// By average the order flips: Ann's 40 beats Bob's (30 + 35) / 2 = 32.5.
			Assert.Equal(new[] { "Ann", "40", "Bob", "32.5" }, new[] { Text("Average/Name1"), Text("Average/Average1"), Text("Average/Name2"), Text("Average/Average2") });
		}
	}

	[Fact]
	public void AchievementsPopUpInTurnAndTheMenuShowsOnePanelAtATime() {
		using (Play p = new Play(null, prefs => File.WriteAllText(prefs, "LocalScoreKey\t12\nLocalPlayedKey\t4\nLocalWin\t1\nLocalStreak\t1\n"))) {
			p.Do("wait 0.2", "tap 3 pointer achievement", "tap 3 pointer achievement", "wait 3.5");
			Assert.NotNull(Play.Find("Achievements/AchievementItem(Clone)"));
			p.Do("wait 3");
			Assert.Null(Play.Find("Achievements/AchievementItem(Clone)"));
			Guest(0).Record(30);
			LogIn(p, "tap MenuButton", "tap Account", "tap Guest");
			TopBarScript top = Play.Find("1TopBar").GetComponent<TopBarScript>();
			p.Do("tap Stats");
			// The career figures come from the guest's one recorded 30, and the local ones from
			// the prefs file: 12 points over 4 games is 3, and 1 win in 4 is 25%.
			Assert.Equal(new[] { "30", "100%", "3", "25%" }, new[] { Text("CareerScore"), Text("CareerWins"), Text("LocalAverage"), Text("LocalWins") });
			p.Do("tap MyAchievements", "wait 0.4");
			Assert.Null(Play.Find("StatsPanel"));
			Assert.Equal("The Three", Text("16AchievementRow(Clone)/Name"));
			p.Do("drag AchievementScroll 0 5.5", "drag AchievementScroll 0 -1.5");
			Assert.Null(Play.Find("24AchievementRow(Clone)"));
			p.Do("tap MenuButton", "wait 0.4");
			Assert.False(top.IsMenuShowing() || Play.Find("AchievementPanel"));
		}
	}
}
