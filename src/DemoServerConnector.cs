/*
 * Runs a scripted tutorial in place of a game server, one step per DemoScenario. nextGame deals a
 * fixed hand to the user player and shows a two-line prompt for the current step. sendMove checks
 * the submitted cards with Big2Rules and either accepts them through GotMove or rejects them with
 * a hint. After each of the first four steps succeeds, a coroutine waits one second, sets the next
 * scenario and calls nextGame again. The table overrides give fixed answers: the table always
 * reports full, and invites are off and do nothing.
 */
using UnityEngine;
using System;
using System.Collections;

public class DemoServerConnector : ServerConnector {

	/// <summary>
	/// NullScenario is the idle value that ResetDemo sets; nextGame and sendMove send it to their
	/// default branches, which deal nothing and ignore moves.
	/// </summary>
	public enum DemoScenario : byte {
		PlayAStraight = 0,
		PlayAFlush,
		PlayBiggerFlush,
		PlayFourOfAKind,
		PlayHigherStraightFlush, 
		ShowInterface,
		ShowShortcuts,
		NullScenario
	}
	
	public DemoUserGamePlayer _userPlayer;
	
	public TextMesh _messageTextL1;
	public TextMesh _messageTextL2;
	public GameObject _messagePlate1;
	public GameObject _messagePlate2;
	
	private DemoScenario _scenario;
	public DemoScenario scenario { get { return _scenario; }
		// Assigning the property toggles the score menu button, which is shown only for
		// ShowInterface. ResetDemo writes the backing field directly, so the button keeps its
		// state there.
		set { _scenario = value;
		switch (_scenario) {
		case DemoScenario.ShowInterface:			
			_scoreMenuButton.SetActive(true);		
			break;
		case DemoScenario.ShowShortcuts:				
			_scoreMenuButton.SetActive(false);				
			break;
		default:
			_scoreMenuButton.SetActive(false);
			break;
		}
		}
	}
	
	public GameObject _scoreMenuButton;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public override bool isTableFull()
	{
		return true;	
	} 

	public override bool canInvitePeople()
	{
		return false;	
	}

	public override void invitePeople()
	{
		
	}
	
	public override void clearTable()
	{
		
	} 	
	
	public void SetTitleAndMessage(string title, string message)
	{
		_messageTextL1.text = title;
		_messageTextL2.text = message;
		
		// Each plate's x scale follows the width TextSize measures for its line; the message plate
		// uses a third of that width and a bit more, so a measured width of 6.5 gives a scale of
		// 2.
		TextSize tSize = new TextSize(_messageTextL1);
		float t1Width = tSize.GetTextWidth(title);
		
		TextSize tSize2 = new TextSize(_messageTextL2);
		float t2Width = tSize2.GetTextWidth(message);
		
		_messagePlate1.transform.localScale = new Vector3(t1Width,1.2f,1);
		_messagePlate2.transform.localScale = new Vector3(t2Width/3.25f,1,1);		
	}
	
	public override void nextGame(int[] pregameItems)
	{
		Debug.Log("NEXT GAME "+scenario);
		// Each scripted hand is the player's lead, with or without the 3 of diamonds.
		_userPlayer.lastWinner = _userPlayer.position;
		switch (scenario) {
		case DemoScenario.PlayAStraight:			
			_messageTextL1.text = "Try";
			_messageTextL1.gameObject.SetActive(true);
			_messageTextL2.text = "Playing a Straight";			
			_messageTextL2.gameObject.SetActive(true);
			
			
			// The strings were already assigned above; this call sets them again and resizes the
			// plates to fit.
			SetTitleAndMessage(_messageTextL1.text, _messageTextL2.text);
			
			// Each array is the exact set of card values handed to DealtHand for this step;
			// sendMove's checks are written against these hands.
			int[] startingCards = new int[] { 0,2,4,6,8,33,37,42,45,51 };
			_userPlayer.DealtHand(startingCards );			
			break;
		case DemoScenario.PlayAFlush:			
			_messageTextL1.text = "Now,";
			_messageTextL1.gameObject.SetActive(true);
			_messageTextL2.text = "How about a Flush";			
			_messageTextL2.gameObject.SetActive(true);		
			
			SetTitleAndMessage(_messageTextL1.text, _messageTextL2.text);
			
				int[] newCards = new int[] { 0,2,5,6,8,9,33,37,42,45,51 };
			_userPlayer.DealtHand(newCards );			
			break;
		case DemoScenario.PlayBiggerFlush:				
			_messageTextL1.text = "Ok,";
			_messageTextL1.gameObject.SetActive(true);
			_messageTextL2.text = "now play the higher Flush";			
			_messageTextL2.gameObject.SetActive(true);		
			
			SetTitleAndMessage(_messageTextL1.text, _messageTextL2.text);
			
			int[] biggerFlush = new int[] { 2,3,15,18,34,35,46,47,50,51 };
			_userPlayer.DealtHand(biggerFlush );			
			break;
		case DemoScenario.PlayFourOfAKind:		
			_messageTextL1.text = "What about";
			_messageTextL1.gameObject.SetActive(true);
			_messageTextL2.text = "playing a Four of a Kind";			
			_messageTextL2.gameObject.SetActive(true);		
			
			SetTitleAndMessage(_messageTextL1.text, _messageTextL2.text);
			
			int[] newerFlush = new int[] { 2,3,15,18,34,35,44,45,46,47 };
			_userPlayer.DealtHand(newerFlush );			
			break;
		case DemoScenario.PlayHigherStraightFlush:		
			_messageTextL1.text = "Lastly,";
			_messageTextL1.gameObject.SetActive(true);
			_messageTextL2.text = "Play the higher straight flush";			
			_messageTextL2.gameObject.SetActive(true);		
			
			SetTitleAndMessage(_messageTextL1.text, _messageTextL2.text);
			
			int[] sflush = new int[] {  2,6,10,31,35,39,43,46,47,50 };
			_userPlayer.DealtHand(sflush );			
			break;
		case DemoScenario.ShowInterface:
			// Neither interface scenario shows a prompt; the texts are cleared, but the message
			// objects keep whatever active state they had.
			_messageTextL1.text = String.Empty;
			_messageTextL2.text = String.Empty;
			// The two interface scenarios differ only in _shouldCountDown: true here, and false
			// for ShowShortcuts.
			_userPlayer._shouldCountDown = true;
			_userPlayer._ignoreCountDown = true;
			
			int[] fInterface = new int[] { 0,2,4,6,8,10,12,14,16};
			_userPlayer.DealtHand(fInterface );					
			break;
		case DemoScenario.ShowShortcuts:
			_messageTextL1.text = String.Empty;
			_messageTextL2.text = String.Empty;
			_userPlayer._shouldCountDown = false;
			_userPlayer._ignoreCountDown = true;
			int[] fInterface2 = new int[] { 0,2,4,6,8,10,12,14,16};
			_userPlayer.DealtHand(fInterface2 );					
			break;
		// No hand is dealt here, so after ResetDemo the user's hand stays empty.
		default:
			_messageTextL1.text = String.Empty;
			_messageTextL2.text = String.Empty;
			_userPlayer._shouldCountDown = false;
			_userPlayer._ignoreCountDown = true;
			break;
		}		
	}
	
	public override void sendMove(int position, int[] cards)
	{
		// In every tutorial step, a move counts only when the Big2Rules check returns a value
		// above zero. An accepted move is passed on with the same fixed arguments (1, null, 1).
		switch (scenario) {
		case DemoScenario.PlayAStraight:				
			if (Big2Rules.isStraight(cards) > 0) {
				_messageTextL1.gameObject.SetActive(false);
				_messageTextL1.text = string.Empty;
				_messageTextL2.text = "Good Job!";
				SetTitleAndMessage(_messageTextL1.text, _messageTextL2.text);
				
				_userPlayer.GotMove(position, 1, cards, null, 1);
				StartCoroutine(MoveToNextScenario(DemoScenario.PlayAFlush));
			} else {
				_userPlayer.RejectedMove(true, "Not a straight");	
			}
			
			break;
		case DemoScenario.PlayAFlush:			
			if (Big2Rules.isFlush(cards) > 0) {
				_messageTextL1.gameObject.SetActive(false);
				_messageTextL1.text = string.Empty;
				_messageTextL2.text = "Nice Work!";
				SetTitleAndMessage(_messageTextL1.text, _messageTextL2.text);
				
				_userPlayer.GotMove(position, 1, cards, null, 1);
				StartCoroutine(MoveToNextScenario(DemoScenario.PlayBiggerFlush));
			} else {
				_userPlayer.RejectedMove(true, "A flush is 5 cards of the same suit");	
			}
			
			break;
		case DemoScenario.PlayBiggerFlush:				
			if (Big2Rules.isFlush(cards) > 0) {
				// Being a flush is not enough: only a flush whose second card is 18 is accepted.
				// Any other flush from this hand gets the ranking hint.
				if (cards[1] == 18) {
					_messageTextL1.gameObject.SetActive(false);
					_messageTextL1.text = string.Empty;
					_messageTextL2.text = "You're doing great!";
					SetTitleAndMessage(_messageTextL1.text, _messageTextL2.text);
					
					_userPlayer.GotMove(position, 1, cards, null, 1);
					StartCoroutine(MoveToNextScenario(DemoScenario.PlayFourOfAKind));
				} else {
					_userPlayer.RejectedMove(true, "Flush are ranked by card ranks before suit, try again");		
				}
			} else {
				_userPlayer.RejectedMove(true, "A flush is 5 cards of the same suit");	
			}
			
			break;
		case DemoScenario.PlayFourOfAKind:				
			if (Big2Rules.isFourOfAKind(cards) > 0) {
				_messageTextL1.gameObject.SetActive(false);
				_messageTextL1.text = string.Empty;
				_messageTextL2.text = "Good Job!";
				SetTitleAndMessage(_messageTextL1.text, _messageTextL2.text);
				
				_userPlayer.GotMove(position, 1, cards, null, 1);
				StartCoroutine(MoveToNextScenario(DemoScenario.PlayHigherStraightFlush));
			} else {
				_userPlayer.RejectedMove(true, "Not four of a kind");	
			}
			
			break;
		case DemoScenario.PlayHigherStraightFlush:				
			// A straight flush is accepted only if its first card is 2. This last step queues no
			// next scenario, so the tutorial ends here.
			if ( (Big2Rules.isStraightFlush(cards) > 0 ) && (cards[0] == 2) ) {	
				_messageTextL1.text = string.Empty;
				_messageTextL2.text = "Nice! You are ready to move on!";
				SetTitleAndMessage(_messageTextL1.text, _messageTextL2.text);
				
				_userPlayer.GotMove(position, 1, cards, null, 1);
			} else {
				_userPlayer.RejectedMove(true, "Straights are ranked by card ranks before suit, try again");	
			}
			
			break;
		// The interface scenarios accept any move without checking it and turn play back on, so
		// the user can keep playing.
		case DemoScenario.ShowInterface:
			_userPlayer.GotMove(position, 1, cards, null, 1);
			_userPlayer.EnablePlay();
			break;
		case DemoScenario.ShowShortcuts:
			_userPlayer.GotMove(position, 1, cards, null, 1);
			_userPlayer.EnablePlay();
			break;
		// In NullScenario a move gets neither GotMove nor RejectedMove.
		default:
			break;
		}		
	}
	
	public override void leaveTable()
	{
		
	} 	
	
	public override ServerConnector.ServerType getServerType()
	{
		return ServerConnector.ServerType.Demo;	
	}
	
	public void ResetDemo()
	{
		_messageTextL1.gameObject.SetActive(false);
		_messageTextL2.gameObject.SetActive(false);	
		
		// The countdown is stopped and the played and held cards are cleared before the scenario
		// is reset, so no leftover hand remains when the next step is dealt.
		_userPlayer.StopMoveCountDown();
		_userPlayer.SetPlayedCards(null);
		_userPlayer.ClearHand();
		_scenario = DemoScenario.NullScenario;
	} 	
	
	
	/// <summary>
	/// The one-second wait keeps the praise message on screen before the next hand replaces it. The
	/// parameter hides the property, hence this.scenario, which also updates the score button.
	/// </summary>
	IEnumerator MoveToNextScenario(DemoScenario scenario)
	{
		yield return new WaitForSeconds(1.0f);
		
		this.scenario = scenario;
		nextGame(null);
	} 	
	
	public override bool ReadyWaitingForOthers()
	{
		return false;
	}		
}
