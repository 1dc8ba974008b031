/*
 * Builds the how-to-play scene. It has a backdrop whose animator bools fire runTut and backtoHTP
 * and, through Backdrop, switch between the tutorial table and the pages. The table comes from
 * TableSeats and TableCard, driven by a DemoServerConnector in place of a server. Every parentless
 * object those two create is moved under "Table", so that Backdrop can hide or show the whole
 * table with one object. The topic pages come from Topic, and the Advanced page's Try button opens
 * the playable scenario.
 */
using System.Linq;
using UnityEngine;

namespace Big2Host {
	public static partial class Scenes {
		/// <summary>
		/// "07HowToPlay1": the topic menu, the topic pages and the playable tutorial, whose table (the seats with a
		/// DemoUserGamePlayer as the user, the score card, Quit and the no-fade scenario buttons) covers the pages
		/// while the backdrop is up.
		/// </summary>
		static void HowToPlay() {
			MainCamera();
			GameObject backdrop = Obj("Backdrop");
			Animator anim = Add<Animator>(backdrop);
			// runTut fires when "HIT" is true at 1 or "HIT2" is true at 0.1. backtoHTP fires when
			// "HIT" is false at 1.
			anim.AddEvent("HIT", true, 1f, "runTut");
			anim.AddEvent("HIT2", true, 0.1f, "runTut");
			anim.AddEvent("HIT", false, 1f, "backtoHTP");
			TableBackgroundControl bg = Add<TableBackgroundControl>(backdrop);
			GameObject table = Obj("Table", null, 0, 0, false);
			DemoServerConnector demo = bg._demoServer = Obj<DemoServerConnector>("DemoServer", table);
			demo._messagePlate1 = Sprite("Plate1", demo.gameObject, "plate", 0, 2).gameObject;
			demo._messageTextL1 = Text("Line1", demo.gameObject, "", 0, 2);
			demo._messagePlate2 = Sprite("Plate2", demo.gameObject, "plate", 0, 1.5f).gameObject;
			demo._messageTextL2 = Text("Line2", demo.gameObject, "", 0, 1.5f);

			// Objects made after this count are the ones that the Skip below gathers up.
			int before = Engine.Objects.Count();
			// Opponents get a plain GamePlayer and their UI from BotSeat.
			TableParts t = TableSeats(seat => Add<GamePlayer>(seat), BotSeat, true);
			// What UserGamePlayer.Start would set up, given as the inspector gives it: DemoUserGamePlayer hides that Start.
			DemoUserGamePlayer user = demo._userPlayer = (DemoUserGamePlayer)t.user;
			user._connector = demo;
			user._position = 0;
			user.cardsLeft = new int[4];
			// The demo connector shares the same players array as the table.
			demo.players = t.players;
			ScoreCardScript card = TableCard(t, demo);
			// The button is found by the name TableCard gave it.
			GameObject scoreMenu = demo._scoreMenuButton = GameObject.Find("ScoreMenu");
			scoreMenu.GetComponent<ScoreMenuButton>()._isTUT = true;
			// ToList takes the set of objects before any of them is moved. Only parentless objects
			// are moved, and their children follow. SetParent with false keeps their local
			// positions.
			foreach (GameObject go in Engine.Objects.Skip(before).Where(o => o.transform.parent == null).ToList()) go.transform.SetParent(table.transform, false);
			scoreMenu.SetActive(false);
			card.gameObject.SetActive(false);
			bg._tableTop = card._tableTopEvent;
			// These four objects make up the game layer's in-game set.
			bg._gameUI = Add<GameLayerScript>(table, g => g._inGameObjects = new[] { demo._messageTextL1.gameObject, demo._messageTextL2.gameObject, t.userUI._inGameAlert.gameObject, t.userUI._progBar.gameObject });
			Obj<ResetDemoServer>("Quit", table, r => { r._BGFill = bg; r._demoServer = demo; }, -6, 4);
			// This local function keeps bg and demo. Each scenario button is placed at y 4.
			void Scenario(string name, GameObject parent, DemoServerConnector.DemoScenario s, bool noFade, float x) {
				Obj<SetDemoScenario>(name, parent, b => { b._BGFill = bg; b._demoServer = demo; b.scenario = s; b._noFade = noFade; }, x, 4);
			}
			// Interface and Shortcuts sit on the table with no fade. Play sits on the tutorial
			// page and does fade.
			Scenario("Interface", table, DemoServerConnector.DemoScenario.ShowInterface, true, -4);
			Scenario("Shortcuts", table, DemoServerConnector.DemoScenario.ShowShortcuts, true, -2);

			HowToPlay_Script htp = Obj<HowToPlay_Script>("HowToPlay");
			// Added only once htp exists, because Backdrop needs the pages object.
			Add<Backdrop>(backdrop, b => { b.animator = anim; b.table = table; b.pages = htp.gameObject; });
			htp._HTPMenu = Obj("Menu", htp.gameObject);
			GameObject b1 = Topic(htp, "Basics", 2, "Each player gets 13 cards, 3 low to 2 high, then diamonds, clubs, hearts, spades. The 3 of diamonds opens.");
			// Topic returns the first page, whose parent is the topic object.
			GameObject basics = htp._Basics = b1.transform.parent.gameObject;
			Add<HTP_Basics_Script>(basics, s => s._Basics1 = b1);
			GameObject b2 = Text("Basics2", basics, "Play a single, a pair, three of a kind or five cards; beat the last play with as many cards, or pass.").gameObject;
			// Page 2 starts hidden. Next on page 1 shows Back and goes from page 1 to page 2.
			b2.SetActive(false);
			HTP_BackButton_Script back = Obj<HTP_BackButton_Script>("Back", basics, b => { b._HTP = htp; b._Basics1 = b1; b._Basics2 = b2; }, -2, -2, false);
			back._BackButton = back.gameObject;
			GameObject next = Obj("Next", b1, 2, -2);
			Add<HideShow_Script>(next, h => h._ShowThis = back.gameObject);
			back._NextButton = Add<HTP_NextButton_Script>(next, n => { n._CurrentPage = b1; n._NextPage = b2; });
			GameObject a1 = Topic(htp, "Advanced", 1, "Five cards, low to high: straight, flush, full house, four of a kind, straight flush.");
			htp._Advanced = a1.transform.parent.gameObject;
			// Topic entries stack in the menu at y 2, 1, 0 and -1.
			htp._ScorePoints = Topic(htp, "ScorePoints", 0, "The first out of cards wins; each other player pays 1 a card left, 2 from 8 cards, 3 from 10, 4 with all 13.").transform.parent.gameObject;
			htp._TipsTricks = Topic(htp, "TipsTricks", -1, "Hint picks a move you can play; Sort orders your hand by rank or by suit.").transform.parent.gameObject;
			Obj<HTP_MMenuButton>("MainMenu", htp._HTPMenu, b => b._HTP = htp, 0, -3);

			GameObject tutorial = Obj("Tutorial", htp.gameObject, 0, 0, false);
			// Try hides the Advanced topic and shows the tutorial.
			Obj<HTP_runTUT_Script>("Try", a1, r => { r._HideThese = htp._Advanced; r._ShowThese = tutorial; }, 2, -2);
			Scenario("Play", tutorial, DemoServerConnector.DemoScenario.PlayAStraight, false, 0);
			Obj<HideShow_Script>("Topics", tutorial, h => { h._HideThis = tutorial; h._ShowThis = htp._HTPMenu; }, -4, -4);
		}

		/// <summary>A topic: its entry in the menu, its first page, and its way back to the menu; returns the page.</summary>
		static GameObject Topic(HowToPlay_Script htp, string name, float y, string text) {
			GameObject topic = Obj(name, htp.gameObject);
			GameObject first = Text(name + "1", topic, text).gameObject;
			// The menu entry is given the topic, the first page and htp.
			Obj<HTP_TopicButton>(name, htp._HTPMenu, b => { b._HTP = htp; b._Topic = topic; b._Section1 = first; }, 0, y);
			Obj<HideShow_Script>("Topics", topic, h => { h._HideThis = topic; h._ShowThis = htp._HTPMenu; }, -4, -4);
			return first;
		}
	}

	/// <summary>The tutorial backdrop's clip as the host plays it: while "HIT" or "HIT2" is set the table covers the pages.</summary>
	public class Backdrop : MonoBehaviour {
		public Animator animator;
		public GameObject table, pages;
		void Update() {
			bool up = animator.GetBool("HIT") || animator.GetBool("HIT2");
			table.SetActive(up);
			pages.SetActive(!up);
		}
	}
}
