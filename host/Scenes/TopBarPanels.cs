/*
 * Builds the top bar's menu button and the panels its entries open. Each panel is made through
 * Panel, which puts it under the top bar and adds a menu entry that calls ShowPanel with it. The
 * buy confirmation is the exception: it hangs under the alert panel and is wired to both the
 * alerts and the top bar. The shop and stats panels are given the Photon client. Scroll,
 * ShopTable, Localized and Column build the repeated parts.
 */
using SmartLocalization;
using UnityEngine;

namespace Big2Host {
	public static partial class Scenes {
		/// <summary>
		/// The top bar's menu button and the right-hand panels its entries show: the shop (a table of ShopItemRow rows,
		/// whose buy buttons open the buy confirmation on "0Alert"), my stuff, achievements, leaders and stats.
		/// </summary>
		static void TopBarPanels(AlertPanel alerts, TopBarScript top, Big2PhotonClient client) {
			GameObject bar = top.gameObject;
			// The menu button sits at x 6 on the bar.
			Button("MenuButton", bar, top.ToggleMenu, 6);

			// Menu entries are stacked by the last argument: shop at 0, my stuff -2, achievements
			// -3, leaders -4, stats -5.
			GameObject shop = top._shopPanel = Panel("ShopPanel", top, "Shop", 0);
			// The shop's scroll content starts at y 2, its bottom limit, with a top limit of 0.
			Add<ShopPanel>(shop, s => { s._photonClient = client; s._shopTable = ShopTable(shop, Scroll("ShopScroll", shop, 2, 0)); });

			BuyConfirmationPanel buy = Obj<BuyConfirmationPanel>("BuyConfirmation", alerts.gameObject, null, 0, 0, false);
			// The confirmation is stored on the alert panel, which is where buy buttons reach it.
			GameObject bg = alerts._buyConfirmationPanel = buy.gameObject;
			buy._alertPanel = alerts;
			buy._topBar = top;
			buy._renderer = Sprite("Item", bg, null, -3, 1);
			buy._titleMesh = Localized("Title", bg, 0, 2);
			buy._costMesh = Text("Cost", bg, "", 0, 1);
			buy._qtyMesh = Text("Quantity", bg);
			buy._totalMesh = Text("Total", bg, "", 0, -1);
			buy._totalPointsMesh = Text("YourPoints", bg, "", 0, -2);
			// Minus and plus flank the quantity at x -2 and 2. Confirm and cancel sit at -2 and 2
			// on row -3.
			Obj<BuyMinusQtyButton>("Minus", bg, b => b._confirmationPanel = buy, -2);
			Obj<BuyAddQtyButton>("Plus", bg, b => b._confirmationPanel = buy, 2);
			Obj<ConfirmBuyButton>("Confirm", bg, b => b._confirmationPanel = buy, -2, -3);
			Obj<CancelBuyButton>("CancelBuy", bg, b => b._alertPanel = alerts, 2, -3);

			// my stuff: a row a kind of item, three items each; MyStuffPanel brings the last two rows into view as the list scrolls
			MyStuffPanel stuff = Add<MyStuffPanel>(Panel("MyStuffPanel", top, "MyStuff", -2));
			// The my-stuff content moves between a bottom limit of 0 and a top limit of 6.
			stuff._scrollPanel = Scroll("MyStuffScroll", stuff.gameObject, 0, 6);
			stuff.items = new MyStuffItem[12];
			stuff.myItemRows = new MyStuffRow[4];
			string[] kinds = { "Time", "PointMultiplier", "Score", "Insurance" };
			// One grey and one colour material are shared by all twelve items.
			Material grey = new Material((Shader)null) { name = "grayscale" }, colour = new Material((Shader)null) { name = "full colour" };
			for (int r = 0; r < 4; r++) {
				// Row r sits at y = 2 - 2.6r, giving 2, -0.6, -3.2 and -5.8.
				GameObject row = Obj(kinds[r], stuff._scrollPanel.target, 0, 2 - 2.6f * r);
				GameObject title = Sprite("Title", row, "title " + kinds[r], -5).gameObject;
				GameObject[] items = new GameObject[3];
				for (int i = 0; i < 3; i++) {
					// ID 3r + i also indexes stuff.items. For example, row 1, item 2 is ID 5.
					PregameItemObject item = ItemManager.Instance().ItemForID(3 * r + i);
					// Substring(5) drops the key's first five characters. It throws if a nameKey
					// is shorter than five.
					SpriteRenderer image = Sprite(item.nameKey.Substring(5), row, null, 3 * i - 3);
					image.sprite = item.sprite;
					GameObject tag = Sprite("Tag", image.gameObject, "tag", 0.5f, 0.5f).gameObject;
					// item, image and tag are declared inside the loop, so each lambda keeps this
					// iteration's values.
					stuff.items[3 * r + i] = Add<MyStuffItem>(image.gameObject, m => {
						m._itemID = item.id;
						m._imageRenderer = image;
						m._inventoryTag = tag;
						m._inventoryText = Text("Count", tag);
						m._grayScaleMaterial = grey;
						m._fullColorMaterial = colour;
					});
					items[i] = image.gameObject;
				}
				// Rows 0 and 1 get no MyStuffRow, so myItemRows[0] and [1] stay null.
				if (r < 2) continue;
				stuff.myItemRows[r] = Add<MyStuffRow>(row, m => {
					m.title = title;
					m.items = items;
					m.description = Sprite("Description", row, "description " + kinds[r], 0, -1).gameObject;
					m.div = Sprite("Divider", row, "divider", 0, -1.3f).gameObject;
					// yoffset is 0 for row 2 and 2.6 for row 3.
					m.yoffset = 2.6f * (r - 2);
				});
			}

			AchievementPanel achievements = Add<AchievementPanel>(Panel("AchievementPanel", top, "MyAchievements", -3));
			achievements._scrollPanel = Obj<AlrilioScrollView>("AchievementScroll", achievements.gameObject);
			// The scroll view gets a collider here, but its content target is not set.
			Add<BoxCollider2D>(achievements._scrollPanel.gameObject);
			GameObject line = Obj("AchievementRow");
			Add<AchievementRow>(line, r => {
				r._nameMesh = Localized("Name", line, -3, 0.3f);
				r._descriptionMesh = Localized("Description", line, -3, -0.3f);
				r._pointMesh = Text("Points", line, "", 4);
				r._lineBG = Sprite("Stripe", line, "stripe").gameObject;
				// Unearned rows use grey for name, description and points. Earned rows use white
				// for all three.
				r._Name = r._Descript = r._points = new Color(0.5f, 0.5f, 0.5f, 1);
				r._NameEarned = r._DescriptEarned = r._pointsEarned = Color.white;
			});
			achievements._rowPrefab = Engine.Prefab(line);

			LeadersPanel leaders = Add<LeadersPanel>(Panel("LeadersPanel", top, "Leaders", -4));
			GameObject lg = leaders.gameObject;
			Add<Animator>(lg);
			// Each list shows a "..." loading text at its top.
			leaders._totalLoading = Text("TotalLoading", lg, "...", -3, 3).gameObject;
			leaders._avgLoading = Text("AverageLoading", lg, "...", 3, 3).gameObject;
			leaders._totalList = Obj("Total", lg, -3);
			leaders._avgList = Obj("Average", lg, 3);
			// Within each list, names go in the column at x -1 and scores or averages at x 1.
			leaders._totalLeaderNames = Column(leaders._totalList, "Name", -1);
			leaders._totalLeaderScores = Column(leaders._totalList, "Score", 1);
			leaders._avgLeaderNames = Column(leaders._avgList, "Name", -1);
			leaders._avgLeaderScores = Column(leaders._avgList, "Average", 1);

			StatPanelScript stats = Add<StatPanelScript>(Panel("StatsPanel", top, "Stats", -5));
			GameObject sg = stats.gameObject;
			Add<Animator>(sg);
			stats._big2Client = client;
			// Career figures sit in the column at x -2 and local ones at x 2, from y 2 down to -1.
			stats.CareerScore = Text("CareerScore", sg, "", -2, 2);
			stats.CareerAverage = Text("CareerAverage", sg, "", -2, 1);
			stats.CareerWinPercentage = Text("CareerWins", sg, "", -2, 0);
			stats.CareerStreak = Text("CareerStreak", sg, "", -2, -1);
			stats.LocalScoreText = Text("LocalScore", sg, "", 2, 2);
			stats.LocalAverageText = Text("LocalAverage", sg, "", 2, 1);
			stats.LocalWinPercentageText = Text("LocalWins", sg, "", 2, 0);
			stats.LocalStreakText = Text("LocalStreak", sg, "", 2, -1);
		}

		/// <summary>A right-hand panel under the bar, and the menu entry that shows it.</summary>
		static GameObject Panel(string name, TopBarScript top, string entry, float y) {
			// Each panel sits under the bar at y -4.5.
			GameObject panel = Obj(name, top.gameObject, 0, -4.5f, false);
			// The entry's lambda keeps this panel, so each entry shows its own panel.
			Button(entry, top._menu, () => top.ShowPanel(panel), 0, y);
			return panel;
		}

		/// <summary>A scroll view whose content (its child "Rows") moves between the limits.</summary>
		static AlrilioScrollView Scroll(string name, GameObject panel, float bottom, float topLimit) {
			AlrilioScrollView scroll = Obj<AlrilioScrollView>(name, panel);
			// The content starts at the bottom limit.
			scroll.target = Obj("Rows", scroll.gameObject, 0, bottom);
			scroll.bottomLimit = bottom;
			scroll.topLimit = topLimit;
			return scroll;
		}

		/// <summary>The shop's table: five rows in view, each row a shop item.</summary>
		static GameObject ShopTable(GameObject shop, AlrilioScrollView scroll) {
			GameObject row = Obj("ShopRow");
			ShopItemRow r = Add<ShopItemRow>(row);
			r._image = Sprite("Image", row, null, -5);
			r._coinImage = Sprite("Coin", row, "coin", -5).gameObject;
			r._nameMesh = Localized("Name", row, -3, 0.3f);
			r._descriptionMesh = Localized("Description", row, -3, -0.3f);
			r._priceMesh = Text("Price", row, "", 3);
			r._currencyText = Text("Currency", row, "", 4);
			r._loadingMesh = Text("Loading", row, "...", 3).gameObject;
			r._buyButton = Obj<BuyButton>("Buy", row, null, 6);
			GameObject table = Obj("ShopTable", shop);
			ShopTableDataSource data = Add<ShopTableDataSource>(table, d => { d.rowHeight = 1.2f; d._rowPrefab = Engine.Prefab(row); });
			// The first row is placed at the scroll's bottom limit, which is where Scroll placed
			// the content.
			Add<ShopTableView>(table, t => { t._dataSource = data; t._scrollView = scroll; t.numberOfVisibleRows = 5; t.firstRollOnTopAtY = scroll.bottomLimit; });
			return table;
		}

		static TextMesh Localized(string name, GameObject parent, float x, float y) {
			TextMesh text = Text(name, parent, "", x, y);
			Add<AlrilioLocalizeTextMesh>(text.gameObject);
			return text;
		}

		static TextMesh[] Column(GameObject list, string name, float x) {
			TextMesh[] texts = new TextMesh[10];
			// Ten lines, 0.5 apart, run from y 2 down to -2.5 and are named such as "Name1" to
			// "Name10".
			for (int i = 0; i < 10; i++) texts[i] = Text(name + (i + 1), list, "", x, 2 - 0.5f * i);
			return texts;
		}
	}
}
