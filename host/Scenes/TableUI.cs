/*
 * Builds a table scene's objects in code. TableSeats fills a TableParts with the hand, the card
 * and coin factories, the user's seat with its buttons and toast, three opponent seats made by
 * caller-supplied factories, and the win/lose show. TableCard then gives the remote seats a
 * ServerConnector and builds the score card, its power-ups panel and buttons. TableCard reads the
 * user, hand, players and theyWin that TableSeats set, so TableSeats must run first. Shown decides
 * each frame, from two animator bools, whether the card's content is visible.
 */
using System;
using UnityEngine;

namespace Big2Host {
	public static partial class Scenes {
		/// <summary>What every table scene holds, built in two steps around its connector (whose Start must come after the seats' and before the score card's).</summary>
		class TableParts {
			public UserGamePlayer user;
			/// <summary>
			/// Index 0 is the user's player and indexes 1 to 3 are the opponents, as TableSeats
			/// fills them; TableCard and HowToPlay index into this array.
			/// </summary>
			public GamePlayer[] players = new GamePlayer[4];
			public InHandScript hand;
			public UserPlayerUI userUI;
			public TheyWinAnimationEvent theyWin;
			/// <summary>
			/// Only TableCard sets this; TableSeats leaves it null.
			/// </summary>
			public GameObject buttons;
		}

		/// <summary>
		/// The seats (the user's with its hand, Play, Pass, hint, sort and lock, and three opponents'), the card
		/// factory, the coins and the win/lose show. seatPlayer and seatUI make an opponent's seat; demo makes the user's
		/// player the tutorial's.
		/// </summary>
		static TableParts TableSeats(Func<GameObject, GamePlayer> seatPlayer, Func<GameObject, PlayerUIInterface> seatUI, bool demo = false) {
			TableParts t = new TableParts();
			// The hand is made first because both the card factory and the user's player are given
			// it.
			t.hand = Obj<InHandScript>("5inHAND", null, null, 0, -3);
			// A template card: the sprite, collider and selection mark are set up once, then
			// Engine.Prefab turns it into the factory's card prefab.
			GameObject card = Obj("Card");
			Add<SpriteRenderer>(card);
			Add<BoxCollider2D>(card);
			Add<CardObjectUI>(card, c => c._selectedMark = Sprite("Selected", card, "selected", 0, 0.3f, false).gameObject);
			Obj<CardsFactory>("CardsFactory", null, f => { f.cardPrefab = Engine.Prefab(card); f._hand = t.hand.transform; });
			GameObject coin = Obj("Coin");
			Sprite("Image", coin, "coin");
			Add<CoinScript>(coin);
			// TopBar can return null when no "1TopBar" object exists, so the coin factory may get
			// a null _topBar here.
			Obj<CoinFactory>("CoinFactory", null, f => { f.coinPrefab = Engine.Prefab(coin); f._topBar = TopBar(); f._XOffsetLeft = -1; f._XOffsetRight = 1; f._YOffsetUp = 0; f._YOffsetDown = -1; });

			GameObject you = Obj("You", null, 0, -2);
			// Both branches are assigned to a UserGamePlayer, so DemoUserGamePlayer derives from
			// it; HowToPlay casts t.user back to the demo type.
			t.user = demo ? Add<DemoUserGamePlayer>(you) : Add<UserGamePlayer>(you);
			t.user._inHAND = t.hand;
			// The UI sits on the same object as the player, and the two are linked both ways on
			// the next line.
			UserPlayerUI ui = t.userUI = Add<UserPlayerUI>(you);
			t.user.playerInfoUI = ui;
			// Seven slots, half a unit apart, from x 0 to x 3 above the user's seat.
			ui.playedCards = Slots(you, 7);
			ui._messageBubble = Bubble(you);
			ui._playButton = Obj<PlayButton>("Play", you, b => b._userPlayer = t.user, 3, 0);
			ui._passButton = Obj<PassButton>("Pass", you, b => b._userPlayer = t.user, 4, 0);
			// Pass is made as a PassButton but handled here as a PlayButton. Each button's sprites
			// are named after it, such as "Play on" and "Play off", and its renderer starts on the
			// off sprite.
			foreach (PlayButton b in new[] { ui._playButton, ui._passButton }) {
				b._onSprite = new Sprite(b.name + " on");
				b._offSprite = new Sprite(b.name + " off");
				Add<SpriteRenderer>(b.gameObject, r => r.sprite = b._offSprite);
			}
			// Hint, Sort and Lock call the user player's methods directly and sit at x -4, -3 and
			// -2, left of Play and Pass at 3 and 4.
			Button("Hint", you, t.user.SelectNextAvailable, -4, 0);
			Button("Sort", you, t.user.ToggleSort, -3, 0);
			Button("Lock", you, t.user.UpdateLocks, -2, 0);
			ui._progBar = Sprite("TurnBar", you, "turn bar", 0, -0.5f, false);
			// The toast has no parent seat, unlike the rest of the user's UI. It still gets its
			// own Animator.
			InGameAlert toast = ui._inGameAlert = Obj<InGameAlert>("Toast", null, null, 0, 1, false);
			Add<Animator>(toast.gameObject);
			toast._titlePlate = Sprite("TitlePlate", toast.gameObject, "plate").gameObject;
			toast._messagePlate = Sprite("MessagePlate", toast.gameObject, "plate", 0, -0.5f).gameObject;
			toast._titleText = Text("Title", toast.gameObject);
			toast._messageText = Text("Message", toast.gameObject, "", 0, -0.5f);
			ui._pregameItems = ItemsUI(you);
			// The user takes seat 0 only after its UI is complete.
			t.players[0] = t.user;

			for (int i = 1; i < 4; i++) {
				// Seats go round the table. For example, i = 1 gives (5, 0), i = 2 gives (0, 3)
				// across the table, and i = 3 gives (-5, 0).
				GameObject seat = Obj("Seat" + i, null, i == 2 ? 0 : i == 1 ? 5 : -5, i == 2 ? 3 : 0);
				// The caller's factories run once per seat, in order 1 to 3. The UI from seatUI
				// becomes the player's info UI.
				t.players[i] = seatPlayer(seat);
				t.players[i].playerInfoUI = seatUI(seat);
			}
			// TheyWin reads t.hand, so it must come after the hand is made. The same object is
			// kept both on the user UI and in TableParts.
			ui._TheyWin = t.theyWin = TheyWin(t);
			return t;
		}

		/// <summary>
		/// The score card with its seats, rounds, Ready, Resume, Leave, countdown and power-ups, the table-top
		/// animation and the score menu button, all wired to the connector.
		/// </summary>
		static ScoreCardScript TableCard(TableParts t, ServerConnector server) {
			// Only remote seats get the connector. The user and any other kind of opponent are
			// left as they are.
			for (int i = 1; i < 4; i++) if (t.players[i] is RemoteGamePlayer) t.players[i]._connector = server;
			TableTopAnimationEvent top = Obj<TableTopAnimationEvent>("TableTop");
			// TableTopDone is hooked to the "HIT" bool being true, with 1 as its time.
			Add<Animator>(top.gameObject).AddEvent("HIT", true, 1f, "TableTopDone");

			GameObject cardObject = Obj("ScoreCard", null, 0, 0);
			ScoreCardScript card = Add<ScoreCardScript>(cardObject);
			Animator anim = Add<Animator>(cardObject);
			// On "HIT" the card fires PlaySound1, ShowAd and PlaySound2 at 0.3, 0.5 and 0.6. On
			// "TOGGLE" it fires Reset.
			anim.AddEvent("HIT", true, 0.3f, "PlaySound1");
			anim.AddEvent("HIT", true, 0.5f, "ShowAd");
			anim.AddEvent("HIT", true, 0.6f, "PlaySound2");
			anim.AddEvent("TOGGLE", true, 0.5f, "Reset");
			// The CoinScript here carries the score card's two sounds, "score card in" and "score
			// card stamp".
			Add<CoinScript>(cardObject, c => { c._SoundClip = new AudioClip("score card in"); c._SoundClip2 = new AudioClip("score card stamp"); });
			card._scoreCardAnimator = Add<ScoreCardAnimationScript>(cardObject, a => a._scoreCard = card);
			// Seats, rounds, buttons and power-ups are all parented to this child. Because of
			// that, Shown hides or shows the whole card with one SetActive.
			GameObject shown = Obj("Card", cardObject);
			Add<Shown>(cardObject, s => { s.animator = anim; s.target = shown; });
			card._server = server;
			card._tableTopEvent = top;
			// An empty array rather than null, since this table has no invite buttons.
			card.inviteButtons = new GameObject[0];
			card.playerInfos = new PlayerInfoScript[4];
			card.rankingTransforms = new Transform[4];
			for (int i = 0; i < 4; i++) {
				// x = -3 + 2i puts seats 0 to 3 at -3, -1, 1 and 3, in the same columns as the
				// score rows in Rounds.
				GameObject seat = Obj("Player" + i, shown, -3 + 2 * i, 2);
				PlayerInfoScript p = card.playerInfos[i] = Add<PlayerInfoScript>(seat);
				p._seated = Obj("Seated", seat);
				p._nameMesh = Text("Name", p._seated);
				p._headshotRenderer = Sprite("Headshot", p._seated);
				p._scoreMesh = Text("Score", p._seated, "0", 0, -0.3f);
				p._playedMesh = Text("Played", p._seated, "0", 0, -0.6f);
				p._pregameItems = Items(p._seated);
				// A rank badge's anchor sits half a unit above each seat.
				card.rankingTransforms[i] = Obj("Rank", seat, 0, 0.5f).transform;
			}
			// Three badge templates: index r holds the badge for rank r + 1, so index 0 uses "rank
			// 1".
			card.rankingPrefabs = new GameObject[3];
			for (int r = 0; r < 3; r++) {
				GameObject badge = Obj("Rank" + (r + 1));
				Sprite("Badge", badge, "rank " + (r + 1));
				card.rankingPrefabs[r] = Engine.Prefab(badge);
			}
			card._tableView = Rounds(shown, server);

			GameObject buttons = t.buttons = Obj("Buttons", shown, 0, -2);
			PowerUpsPanelScript powerUps = card._powerUpPanel = PowerUps(shown, card);
			// Ready and Resume share the same spot, (2, 0), in the button row.
			card._readyButton = Obj("Ready", buttons, 2, 0, false);
			Add<ReadyButton>(card._readyButton, b => { b._server = server; b._scorecard = card; b._powerUpsPanel = powerUps; b._ButtonGrfx = Sprite("Image", card._readyButton, "ready").gameObject; });
			card._resumeButton = Obj("Resume", buttons, 2, 0, false);
			Add<ResumeButton>(card._resumeButton, b => { b._userPlayer = t.user; b._scorecard = card; b._tableTop = top; b._powerUpsPanel = powerUps; });
			card._leaveButton = Obj<LeaveButton>("Leave", buttons, b => { b._server = server; b._powerUpsPanel = powerUps; }, -2, 0, false);
			card._countDown = Obj<CountDownScript>("CountDown", buttons, c => c._countDownMesh = Text("Seconds", c.gameObject), 0, 0.5f, false);
			Add<Animator>(card._countDown.gameObject);

			// The score menu button has no parent, at (6, 4). HowToPlay finds it by the name
			// "ScoreMenu".
			Obj<ScoreMenuButton>("ScoreMenu", null, b => { b._scorecard = card; b._ButtonGraphic = Sprite("Image", b.gameObject, "score menu").gameObject; }, 6, 4);
			// theyWin was built by TableSeats, so this is where it gets its score card. This line
			// is another reason TableCard must follow TableSeats.
			t.theyWin._scorecard = card;
			return card;
		}

		static TopBarScript TopBar() {
			// Returns null when no "1TopBar" object is found or it has no TopBarScript.
			GameObject bar = GameObject.Find("1TopBar");
			return bar == null ? null : bar.GetComponent<TopBarScript>();
		}

		/// <summary>Played-card slots, hidden until cards are played.</summary>
		static SpriteRenderer[] Slots(GameObject seat, int n) {
			GameObject played = Obj("Played", seat, 0, 1);
			SpriteRenderer[] slots = new SpriteRenderer[n];
			// Slot i sits at x = 0.5i. For n = 5 that runs from 0 to 2.
			for (int i = 0; i < n; i++) slots[i] = Sprite("Slot" + i, played, null, i * 0.5f, 0, false);
			return slots;
		}

		static BubbleScript Bubble(GameObject seat) {
			BubbleScript b = Obj<BubbleScript>("Bubble", seat, null, 0, 1.5f, false);
			b._messageText = Text("Text", b.gameObject);
			return b;
		}

		/// <summary>The four power-up slots of a seat (timer, points, score, insurance), empty until used.</summary>
		static UserPregameItems Items(GameObject parent) {
			// The four slots are 0.3 apart along x, at x 0, 0.3, 0.6 and 0.9.
			UserPregameItems items = Obj<UserPregameItems>("PowerUps", parent, null, 0, -0.9f);
			items._timerRenderer = Sprite("Timer", items.gameObject, null, 0, 0, false);
			items._pointMultiplierRenderer = Sprite("Points", items.gameObject, null, 0.3f, 0, false);
			items._scoreMultiplierRenderer = Sprite("Score", items.gameObject, null, 0.6f, 0, false);
			items._scoreInsuranceRenderer = Sprite("Insurance", items.gameObject, null, 0.9f, 0, false);
			return items;
		}

		static PregameItemsUI ItemsUI(GameObject seat) {
			return Add<PregameItemsUI>(seat, p => p._items = Items(seat));
		}

		/// <summary>The rounds of the score card: a scrolled table of score rows, newest on top.</summary>
		static TableView Rounds(GameObject parent, ServerConnector server) {
			GameObject rowPrefab = Obj("Row");
			ScoreCardRow row = Add<ScoreCardRow>(rowPrefab);
			row._background = Sprite("Stripe", rowPrefab, "stripe").gameObject;
			row._roundText = Text("Round", rowPrefab);
			row._scoreTexts = new TextMesh[4];
			// The score columns at x -3, -1, 1 and 3 line up under the four seats.
			for (int i = 0; i < 4; i++) row._scoreTexts[i] = Text("Score" + i, rowPrefab, "", -3 + 2 * i);
			GameObject table = Obj("Rounds", parent, 0, 0);
			// The data source builds rows from the row template, each 0.45 high.
			ScoreCardDataSource data = Add<ScoreCardDataSource>(table, d => { d._serverConnector = server; d._rowPrefab = Engine.Prefab(rowPrefab); d.rowHeight = 0.45f; });
			GameObject content = Obj("Rows", table, 0, 1);
			// The scroll view moves the "Rows" child, not the table itself.
			AlrilioScrollView scroll = Add<AlrilioScrollView>(table, s => { s.target = content; s.topLimit = 1; s.bottomLimit = 1; });
			// ScoreTable is returned as a TableView, so it derives from it. Five rows are in view,
			// the first at y 1.
			return Add<ScoreTable>(table, v => { v._dataSource = data; v._scrollView = scroll; v.numberOfVisibleRows = 5; v.firstRollOnTopAtY = 1; });
		}

		/// <summary>The power-ups panel: four groups of three items (time, points, score, insurance).</summary>
		static PowerUpsPanelScript PowerUps(GameObject parent, ScoreCardScript card) {
			PowerUpsPanelScript panel = Obj<PowerUpsPanelScript>("PowerUpsPanel", parent, null, 0, -3, false);
			Add<Animator>(panel.gameObject);
			panel._groups = new PregameItemsGroup[4];
			// Group g holds IDs 3g to 3g + 2. For example, group 2, option 1 is item 7.
			int[][] ids = { new[] { 0, 1, 2 }, new[] { 3, 4, 5 }, new[] { 6, 7, 8 }, new[] { 9, 10, 11 } };
			for (int g = 0; g < 4; g++) {
				// Groups sit at x -3, -1, 1 and 3.
				PregameItemsGroup group = panel._groups[g] = Obj<PregameItemsGroup>("Group" + g, panel.gameObject, p => p._scoreCard = card, -3 + 2 * g, 0);
				group.options = new PregameItemOption[3];
				for (int o = 0; o < 3; o++) {
					// This copy is declared inside the loop, so each lambda below keeps its own
					// ID. Capturing o itself would give every lambda the loop's last value.
					int id = ids[g][o];
					GameObject option = Obj("Item" + id, group.gameObject, 0, -0.5f * o);
					// Each option's picture comes from ItemManager by the option's ID.
					SpriteRenderer image = Add<SpriteRenderer>(option, r => r.sprite = ItemManager.Instance().ItemForID(id).sprite);
					group.options[o] = Add<PregameItemOption>(option, p => {
						p._itemID = id;
						p._itemGroup = group;
						p._imageRenderer = image;
						p._inventoryTag = Obj("Owned", option, 0.3f, 0.3f);
						p._inventoryText = Text("Count", p._inventoryTag);
						// The three materials have a null shader and differ only by name.
						p.fullColorMaterial = new Material((Shader)null) { name = "full colour" };
						p.halfColorMaterial = new Material((Shader)null) { name = "half colour" };
						p.grayScaleMaterial = new Material((Shader)null) { name = "gray" };
					});
				}
			}
			// The pull-up is placed on the card's content next to the panel. Done and DeselectAll
			// are placed inside the panel.
			Obj<PowerUpsPullUpScript>("PullUp", parent, p => p._panel = panel, 3, -2);
			Obj<PowerUpsDoneButton>("Done", panel.gameObject, p => p._panel = panel, 3, 0);
			Obj<DeselectAllButton>("DeselectAll", panel.gameObject, p => p._powerUpsPanel = panel, 3, -0.5f);
			return panel;
		}

		/// <summary>
		/// The win/lose show, active at load (its Start hides it). Its clip, once "TheyWon" is set, calls WinCam,
		/// MuterTrigs, PowerUpChecker, WinCamoff, CardsOff and EndAnimation (which brings the score card only once a
		/// win's coins have flown, so it comes late); the power-up badges call back their multiplier when they appear.
		/// </summary>
		static TheyWinAnimationEvent TheyWin(TableParts t) {
			TheyWinAnimationEvent w = Obj<TheyWinAnimationEvent>("TheyWin", null, null, 0, 0.5f);
			GameObject go = w.gameObject;
			Animator anim = Add<Animator>(go);
			// clip and at are parallel arrays: clip[i] fires at at[i]. For example, EndAnimation
			// fires at 4.
			string[] clip = { "WinCam", "MuterTrigs", "PowerUpChecker", "WinCamoff", "CardsOff", "EndAnimation" };
			float[] at = { 0.1f, 0.2f, 1f, 1.5f, 1.6f, 4f };
			for (int i = 0; i < clip.Length; i++) anim.AddEvent("TheyWon", true, at[i], clip[i]);
			// When "TheyWon" goes false, both power-up resets fire at 0.1.
			anim.AddEvent("TheyWon", false, 0.1f, "PowerUpReset");
			anim.AddEvent("TheyWon", false, 0.1f, "ResetPowerUpItems");
			w._inHAND = t.hand;
			w._headshotRenderer = Sprite("Headshot", go);
			w._nameMesh = Text("Name", go, "", 0, 1);
			w._winMesh = Text("Win", go, "", 1, 1);
			w._scoreMesh = Text("Score", go, "", 0, 0.5f);
			w._pointMesh = Text("Points", Obj("PointsBox", go, 0, 0));
			w._YouLostElements = Obj("YouLost", go, 0, -0.5f);
			w._scoreLossMesh = Text("ScoreLoss", w._YouLostElements);
			w._didNotDingDaiMessage = Text("DidNotDingDai", go, "", 0, -1);
			w._BottomTitleText = Text("BottomTitle", go, "", 0, -1.5f);
			// The points badge gets no callback, so it has no ScoreMultiplierScript. The score and
			// insurance badges call WinAnimationCallback and loseAnimationCallback.
			w._PointsPowerUp = PowerUpBadge("PointsPowerUp", go, w, null, out w._PointsPUType, out w._pointMultiplierText);
			w._ScoresPowerUp = PowerUpBadge("ScoresPowerUp", go, w, "WinAnimationCallback", out w._ScorePUType, out w._scoreMultiplierText);
			w._InsurancePowerUp = PowerUpBadge("InsurancePowerUp", go, w, "loseAnimationCallback", out w._InsurancePUType, out w._insuranceText);
			// Each kind has three tiers of sprites, from lowest to highest.
			w.pointMultiplierSprites = Sprites("points x2", "points x4", "points x8");
			w.scoreMultiplierSprites = Sprites("score +10%", "score +30%", "score +50%");
			w.insuranceSprites = Sprites("insurance 10%", "insurance 30%", "insurance 50%");
			w._cardsRenderer = Slots(go, 5);
			w._SoundClip = new AudioClip("you win");
			w._SoundClip2 = new AudioClip("they win");
			w._PreGameItems = ItemsUI(go);
			GameObject music = GameObject.Find("Music");
			// When no "Music" object exists, the muter's track is null.
			w._Muter = Add<MuteTrigger>(go, m => m._track = music == null ? null : music.GetComponent<AudioSource>());
			return w;
		}

		static GameObject PowerUpBadge(string name, GameObject parent, TheyWinAnimationEvent w, string callback, out SpriteRenderer type, out TextMesh text) {
			GameObject badge = Obj(name, parent, 2, 0, false);
			Animator anim = Add<Animator>(badge);
			// Only a badge with a callback gets the script and the event. The event is hooked at
			// 0.5 with no parameter name or value.
			if (callback != null) {
				Add<ScoreMultiplierScript>(badge, s => s._winAnimation = w);
				anim.AddEvent(null, null, 0.5f, callback);
			}
			type = Sprite("Type", badge);
			text = Text("Text", badge);
			return badge;
		}
	}

	/// <summary>The score card's clip as the host plays it: the card is on screen while "HIT" is set and "TOGGLE" is not.</summary>
	public class Shown : MonoBehaviour {
		public Animator animator;
		public GameObject target;
		/// <summary>
		/// Runs every frame, so the card shows only while "HIT" is set and "TOGGLE" is not.
		/// </summary>
		void Update() { target.SetActive(animator.GetBool("HIT") && !animator.GetBool("TOGGLE")); }
	}
}
