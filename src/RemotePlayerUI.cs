/*
 * Shows an opponent's seat: whether it is occupied, how many cards they hold, their score, a
 * countdown bar and the cards they last played, or a PASS bubble. Start finds the settings
 * component on the object named 1TopBar, subscribes to its cards-left toggle and applies the saved
 * preference. OnDestroy unsubscribes from that same component. The other members are overrides
 * that game logic calls to push state into the display.
 */
using UnityEngine;

public class RemotePlayerUI : PlayerUIInterface {
	public GameObject _playerDisplay;
	public GameObject _emptyDisplay;
	public TextMesh _nameMesh;
	public GameObject _cardCount;
	public TextMesh _cardLeftMesh;
	public TextMesh _messageMesh;
	public GameObject _scoreObject;
	public TextMesh _scoreMesh;
	public SpriteRenderer[] playedCards;
	public BubbleScript _messageBubble;
	/// <summary>
	/// Kept so OnDestroy can unsubscribe from the instance Start subscribed to; stays null when
	/// 1TopBar is absent.
	/// </summary>
	private AllSettingsScript _allSettingsScript;
	public SpriteRenderer _progBar;
	public GameObject _profile;
	
	void Start() {
		GameObject topBar = GameObject.Find("1TopBar");
		if(topBar) {
			_allSettingsScript = topBar.GetComponent<AllSettingsScript>();
			_allSettingsScript.CardsLeftChanged += SetCardsLeftOn;
		}
		
		// Applied even when no settings object was found, so the count's visibility matches the
		// stored preference from the start.
		SetCardsLeftOn( PreferenceHelper.GetShowCardsLeft() );
	}
	
	void OnDestroy() {
		if(_allSettingsScript) {
			_allSettingsScript.CardsLeftChanged -= SetCardsLeftOn;
		}
	}
	
	void Update() {
		
	}
	
	public override void SetName(string name) {
	}
	public override void SetMessage(string message) {
	}
	/// <summary>
	/// Toggles only the count's container; _cardLeftMesh is still updated while it is hidden.
	/// </summary>
	public override void SetCardsLeftOn(bool on) {
		_cardCount.SetActive(on);
	}
	public override void SetCardLeft(int left) {
		// -1 shows a dash instead of a number.
		if (left == -1) {
			_cardLeftMesh.text = "-";
		} else {
			_cardLeftMesh.text = left.ToString();
		}
	}
	/// <summary>
	/// Only the score is displayed; rounds and streak are not used here.
	/// </summary>
	public override void SetScoreAndRounds(int score, int rounds, int streak) {
		_scoreMesh.text = score.ToString();
	}
	public override void ShowCountDown() {
		_progBar.gameObject.SetActive(true);
	}
	public override void SetCountDownPercentage(float percentage) {
		// Callers pass time left over the total allowance, e.g. 7.5 of 15 seconds gives 0.5.
		_progBar.material.SetFloat("_Fraction", percentage);
	}
	public override void HideCountDown() {
		_progBar.gameObject.SetActive(false);
	}
	/// <summary>
	/// Each call starts blank: the bubble is hidden and every slot turned off first. Null leaves it
	/// blank, an empty array shows PASS!, and lengths 1, 2, 3 and 5 fill slots; other lengths show
	/// nothing.
	/// </summary>
	public override void SetPlayedCards(int[] icards) {
		_messageBubble.Hide();
		
		foreach (SpriteRenderer card in playedCards) {
			card.gameObject.SetActive(false);
		}
		
		if (icards == null) {
			
		} else if(icards.Length == 0) {
			_messageBubble.Show("PASS!");
		} else {
			// Slots centre on slot 2: one card uses slot 2, two use 1–2, three use 1–3, five use
			// 0–4, so playedCards needs at least five entries.
			switch (icards.Length) {
			    case 1:
					playedCards[2].gameObject.SetActive(true);
					playedCards[2].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[0]);
					playedCards[2].transform.localPosition = new Vector3(0,0,0);
					break;
				case 2:
					playedCards[1].gameObject.SetActive(true);
					playedCards[1].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[0]);
					playedCards[2].gameObject.SetActive(true);
					playedCards[2].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[1]);
					playedCards[1].transform.localPosition = new Vector3(0.25f,0,0);
					playedCards[2].transform.localPosition = new Vector3(0.25f,0,0);
					break;
				case 3:
					playedCards[1].gameObject.SetActive(true);
					playedCards[1].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[0]);
					playedCards[2].gameObject.SetActive(true);
					playedCards[2].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[1]);
					playedCards[3].gameObject.SetActive(true);
					playedCards[3].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[2]);	
					playedCards[1].transform.localPosition = new Vector3(0,0,0);
					playedCards[2].transform.localPosition = new Vector3(0,0,0);
					break;
				case 5:
					playedCards[0].gameObject.SetActive(true);
					playedCards[0].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[0]);
					playedCards[1].gameObject.SetActive(true);
					playedCards[1].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[1]);
					playedCards[2].gameObject.SetActive(true);
					playedCards[2].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[2]);
					playedCards[3].gameObject.SetActive(true);
					playedCards[3].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[3]);
					playedCards[4].gameObject.SetActive(true);
					playedCards[4].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[4]);
					playedCards[1].transform.localPosition = new Vector3(0,0,0);
					playedCards[2].transform.localPosition = new Vector3(0,0,0);
					break;
			}
		}
	}
	/// <summary>
	/// Swaps the seat to its empty display; ShowHeadshot does the reverse.
	/// </summary>
	public override void HideHeadshot() {
		_playerDisplay.SetActive(false);
		_emptyDisplay.SetActive(true);
	}
	
	public override void ShowHeadshot() {
		_playerDisplay.SetActive(true);
		_emptyDisplay.SetActive(false);
	}
}
