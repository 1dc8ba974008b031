/*
 * Drives the local player's side of the table: the hand, the played-card slots, the message
 * bubble, the play and pass buttons, the countdown bar, alerts and win screens. The hand lives in
 * two lists, one of visible cards and one of cards hidden while a move is attempted. SetCards
 * rebuilds both lists unless it gets the same card objects, and HideAttemptedMove and
 * UnhideAttemptedMove move cards between them. Each of those ends in SortCards, which orders and
 * places the visible cards. Start finds the top bar and alert panel by name, and calls that use
 * them are skipped while they are missing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;

public class UserPlayerUI : PlayerUIInterface {

	/// <summary>
	/// Starts as a one-element array holding null, so the first SetCards call with a real hand
	/// fails the reference comparison and builds the hand.
	/// </summary>
	public CardObject[] _cards = new CardObject[1];
	/// <summary>
	/// Visible hand cards, kept in on-screen order by SortCards.
	/// </summary>
	public List<CardObjectUI> _cardObjects = new List<CardObjectUI>();
	/// <summary>
	/// Cards taken out by HideAttemptedMove, kept until UnhideAttemptedMove puts them back or
	/// SetCards destroys them.
	/// </summary>
	public List<CardObjectUI> _hiddenCards = new List<CardObjectUI>();

	/// <summary>
	/// Slots used by SetPlayedCards: 0 to 4 for five cards, 1 to 3 for three, 2 for one, and 5 and
	/// 6 for a pair.
	/// </summary>
	public SpriteRenderer[] playedCards;

	public BubbleScript _messageBubble;
	public PassButton _passButton;
	public PlayButton _playButton;
	private TopBarScript _topBarScript;
	private AlertPanel _alertPanel;

	public SpriteRenderer _progBar;
    public InGameAlert _inGameAlert;

    public TheyWinAnimationEvent _TheyWin;

    public PregameItemsUI _pregameItems;

    // Use this for initialization
    void Start () {
		GameObject go = GameObject.Find("1TopBar");
		if (go){
			_topBarScript = go.GetComponent<TopBarScript> ();
		}

		GameObject goAlert = GameObject.Find ("0Alert");
		if (goAlert) {
			_alertPanel = goAlert.GetComponent<AlertPanel> ();
		} else {
			Debug.Log("NO ALERT PANEL");
		}

	}
	
	// Update is called once per frame
	void Update () {
	}

	public override void SetMessage(string message) {
		
		if (message == null || message.Length == 0) {
			_messageBubble.Hide ();
		} else {
			_messageBubble.Show(message);
		}
	}

	public override void SetScoreAndRounds(int score, int rounds, int streak) {
		if (_topBarScript) {
			_topBarScript.UpdateScoreAndRounds (score, rounds, streak);
		}
	}

    public void SetPoints(int points)
    {
        if (_topBarScript)
        {
            _topBarScript.UpdatePoints(points);
        }
    }

    public override void SetPlayerInfo(GamePlayer gamePlayer)
    {

    }

    /// <summary>
    /// Deselects everything first, so only the given values end up selected; each value selects the
    /// first card that matches, and values not in the hand are ignored.
    /// </summary>
    public void SelectMove(int[] icards) {
		DeselectAll ();
		foreach (int icard in icards) {
			foreach (CardObjectUI cui in _cardObjects) {
				if (cui.getCardValue () == icard) {
					cui.Select ();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Each match is removed from the visible list and the loop breaks at once, so enumeration
	/// never goes on over the changed list; the deactivated card drops out of the layout.
	/// </summary>
	public override void HideAttemptedMove(int[] icards) {
		foreach (int icard in icards) {
			foreach (CardObjectUI cui in _cardObjects) {
				if (cui.getCardValue () == icard) {
					_cardObjects.Remove (cui);
					_hiddenCards.Add(cui);
					cui.deselect ();
					cui.gameObject.SetActive (false);
					break;
				}
			}
		}

		SortCards ();
	}

	/// <summary>
	/// Hidden cards are appended in any order, since the SortCards call that follows restores their
	/// places.
	/// </summary>
	public override void UnhideAttemptedMove() {
		foreach (CardObjectUI cui in _hiddenCards) {
			_cardObjects.Add (cui);
			cui.gameObject.SetActive (true);
			cui.deselect ();
		}
		_hiddenCards.Clear ();

		SortCards ();
	}

	public override void EnablePlay() {
			
		_passButton.ActivateButton ();
		_playButton.ActivateButton ();
	}

	public override void DisablePlay () {
        if (_inGameAlert)
        {
            _inGameAlert.HideInGameAlert();
        }

		_passButton.DeActivateButton ();
		_playButton.DeActivateButton ();
	}

	public override void ShowCountDown () {
		_progBar.gameObject.SetActive (true);
	}

	public override void SetCountDownPercentage (float percentage) {
		_progBar.material.SetFloat ("_Fraction", percentage);
	}

	public override void HideCountDown () {
		_progBar.gameObject.SetActive (false);
	}

	public override void SetPlayedCards(int[] icards) {

		// Clearing every slot first removes the previous play before the new one is drawn.
		foreach (SpriteRenderer cardObject in playedCards) {
			cardObject.gameObject.SetActive (false);
		}

		// Null hides the bubble and shows no cards, while an empty array shows the localized pass
		// text instead.
		if (icards == null) {
			_messageBubble.Hide();
			return;
		}

		if (icards.Length == 0) {

			SetMessage(LanguageManager.Instance.GetTextValue("GamePlay.Pass"));

			return;
		} else {
			_messageBubble.Hide();
		}

		// Lengths other than 1, 2, 3 or 5 leave all slots hidden.
		switch (icards.Length) {
		case(1):
			playedCards [2].gameObject.SetActive (true);
			playedCards [2].sprite = CardsFactory.Instance ().getSpriteForCard (icards [0]);
				break;
		case(2):
			playedCards [5].gameObject.SetActive (true);
			playedCards [5].sprite = CardsFactory.Instance ().getSpriteForCard (icards [0]);
			playedCards [6].gameObject.SetActive (true);
			playedCards [6].sprite = CardsFactory.Instance ().getSpriteForCard (icards [1]);
				break;
		case(3):
			playedCards[1].gameObject.SetActive(true);
			playedCards[1].sprite = CardsFactory.Instance().getSpriteForCard(icards[0]);
			playedCards[2].gameObject.SetActive(true);
			playedCards[2].sprite = CardsFactory.Instance().getSpriteForCard(icards[1]);
			playedCards[3].gameObject.SetActive(true);
			playedCards[3].sprite = CardsFactory.Instance().getSpriteForCard(icards[2]);
				break;
	 	case(5):
			playedCards[0].gameObject.SetActive(true);
			playedCards[0].sprite = CardsFactory.Instance().getSpriteForCard(icards[0]);
			playedCards[1].gameObject.SetActive(true);
			playedCards[1].sprite = CardsFactory.Instance().getSpriteForCard(icards[1]);
			playedCards[2].gameObject.SetActive(true);
			playedCards[2].sprite = CardsFactory.Instance().getSpriteForCard(icards[2]);
			playedCards[3].gameObject.SetActive(true);
			playedCards[3].sprite = CardsFactory.Instance().getSpriteForCard(icards[3]);
			playedCards[4].gameObject.SetActive(true);
			playedCards[4].sprite = CardsFactory.Instance().getSpriteForCard(icards[4]);
			break;
		
		}
	}

	public override void SetCards(CardObject[] icards) {

		// Compares the elements by reference, in order: if every card object is the same one as
		// before, the UI is kept and the hidden cards simply return. For example, a rejected
		// attempt followed by the same hand array restores the cards without rebuilding them.
		if(Enumerable.SequenceEqual(_cards,icards,ReferenceEqualityComparer.Instance)){
			UnhideAttemptedMove();
			return;
		}

		// Hidden cards are inactive but still exist, so they must be destroyed too.
		foreach (CardObjectUI cui in _hiddenCards) {
			Destroy(cui.gameObject);
		}
		_hiddenCards.Clear ();

		foreach(CardObjectUI cui in _cardObjects) {
			Destroy(cui.gameObject);
		}
		_cardObjects.Clear ();


		// The array is stored for the reference comparison on the next call.
		_cards = icards;
		for (int i=0;i<icards.Length;i++) {
			CardObjectUI cui = CardsFactory.Instance().createCard (icards[i]);
			cui.transform.localScale = Vector3.one;
			_cardObjects.Add(cui);
		}
		
		SortCards ();
        
    }

	public override void DeselectAll () {
		foreach (CardObjectUI cui in _cardObjects) {
			cui.deselect ();
		}
	}

	public override void ShowAlert(string titleKey, string messageKey, AlertItemCallback callback, params string[] args) {

		if (_alertPanel)
		{
			Debug.Log ("Alert panel setting title!! " + titleKey);
			// The alert is queued on the panel before the panel is shown.
			_alertPanel.addAlert (titleKey, messageKey, callback, args);
			_alertPanel.Show ();
		} else {
			Debug.Log("Alert panel is null1!!");
		}
	}

    public void ShowToast(string title, string message) {
        _inGameAlert.ShowInGameAlert();
        _inGameAlert.SetTitleAndMessage(title, message);
    }

	public override void ShowAchievement(Achievement achievement, int icontype, int pointMultiplier)
	{
		if (_alertPanel) {
			_alertPanel.addAchievement (achievement, icontype, pointMultiplier);
		}
	}

	public override void ShowOtherPlayerWin(GamePlayer gamePlayer, int[] cards, int score, int pointLoss, int[] achievementIds, float scoreMultiplier, float scoreInsurance, bool didNotDingDai, GamePlayer didNotDingDaiPlayer) {

        // Pregame items are reset before either win screen appears.
        _pregameItems.ResetItems();
        _TheyWin.ShowTheyWin(gamePlayer,cards,score,pointLoss,scoreMultiplier,scoreInsurance,didNotDingDai,didNotDingDaiPlayer);

    }

    public override void ShowPlayerWin(GamePlayer gamePlayer, int[] cards, int score, int points, int[] achievementIds, float scoreMultiplier, int pointMultiplier) {

        _pregameItems.ResetItems();
        _TheyWin.ShowIWin(gamePlayer, cards, score, points,achievementIds, scoreMultiplier,pointMultiplier);

    }

    public override void TheyWinAddedScore(int score) {
        _TheyWin.SetAddedScore(score);

    }

    public override void UsingPregameItems(int[] itemIDs) {
        _pregameItems.SetUsingItems(itemIDs);
    }

    /// <summary>
    /// False by default, so the hand starts sorted by rank.
    /// </summary>
    private bool sortBySuit;
    
    public void ToggleSort() {
        sortBySuit = !sortBySuit;
        SortCards();
    }

	public void SortCards() {
        AlrilioLog.LogDebug("Sort cards");

		if (sortBySuit) {
			//sort by suit, then by rank
			_cardObjects.Sort (delegate(CardObjectUI cardui1, CardObjectUI cardui2) {

				int rank1 = Big2Rules.getRank (cardui1.getCardValue ());
				int suit1 = Big2Rules.getSuit (cardui1.getCardValue ());
				int rank2 = Big2Rules.getRank (cardui2.getCardValue ());
				int suit2 = Big2Rules.getSuit (cardui2.getCardValue ());

				//locked cards are at the start of the hand
				if (cardui1.isLocked() && !cardui2.isLocked())
				{
					return -1;
				}
				else if (!cardui1.isLocked() && cardui2.isLocked())
				{
					return 1;
				}
				else if (suit1 > suit2)
				{
					return 1;
				}
				else if (suit1 < suit2)
				{
					return -1;
				}	
				if (rank1 > rank2)
				{
					return 1;
				}
				else if (rank1 < rank2)
				{
					return -1;
				}
				return 0;

			});
		} else {
			//sort by rank, then by suit
			_cardObjects.Sort (delegate(CardObjectUI cardui1, CardObjectUI cardui2) {
			
				int rank1 = Big2Rules.getRank (cardui1.getCardValue ());
				int suit1 = Big2Rules.getSuit (cardui1.getCardValue ());
				int rank2 = Big2Rules.getRank (cardui2.getCardValue ());
				int suit2 = Big2Rules.getSuit (cardui2.getCardValue ());

				// With equal ranks, suit breaks the tie; for example, unlocked cards of rank 5 and
				// suits 0 and 3 put the suit 0 card first.
				if (cardui1.isLocked() && !cardui2.isLocked())
				{
					return -1;
				}
				else if (!cardui1.isLocked() && cardui2.isLocked())
				{
					return 1;
				}
				else if (rank1 > rank2)
				{
					return 1;
				}
				else if (rank1 < rank2)
				{
					return -1;
				}
				else if (suit1 > suit2)
				{
					return 1;
				}
				else if (suit1 < suit2)
				{
					return -1;
				}
				return 0;
				
			});
			
		}

		//adjust the position of the cards
		float width = Camera.main.orthographicSize * Screen.width / Screen.height;
        // The cards share 1.8 half-widths, about 90% of the view. With a size of 5 at 16:9, the
        // width is about 8.89, and 13 cards give about 1.23 each. With 0 cards the float division
        // gives infinity, the clamp sets it to 1.6, and the loop does nothing.
        float increment = (width * 1.8f) / _cardObjects.Count;

		// The cap keeps small hands from spreading out; 5 cards would get 3.2 and are held to 1.6.
		if (increment > 1.6f) {
            increment = 1.6f;
        }
        
        // Centres the row on x = 0; for 5 cards at 1.6 the first card sits at -3.2 and the last at
        // 3.2.
        float firstCardPosition_x = (_cardObjects.Count-1) / 2f * -(increment);
        
        for(int i=0;i<_cardObjects.Count;i++){
            CardObjectUI cu1 = _cardObjects[i];
            // Each card steps -0.1 in z, so overlapping cards get a fixed depth order.
            cu1.transform.localPosition = new Vector3(firstCardPosition_x + (increment * i), 0f, -0.1f * i);
        }
		

	}


}
