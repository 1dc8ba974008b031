/*
 * Checks and sends the local player's selected cards as a move, and tracks whose turn it is for a
 * demo seat. SendMove runs its checks in a fixed order, and the first failure sets the reason: a
 * move still awaiting an answer, more than five selected cards, not this seat's turn, then
 * Big2Rules.ValidMove. A failure shows a toast and deselects the cards. Success stops the
 * countdown, updates the UI and table, and passes the sorted cards to the connector. EnablePlay
 * sets next to this seat, which is the value IsMyTurn and the turn check compare.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class DemoUserGamePlayer : UserGamePlayer {
    	// Use this for initialization
	void Start () 
	{
	}
	// Update is called once per frame
	void Update () 
	{
	}

    public override void SendMove()
    {   
        int[] tmpMove = new int[5];
        int cardsSelected = 0;
        bool valid = true;
        string reason = string.Empty;

        bool pending = null != attemptedMove;
        if (pending)
        {
            valid = false;
            reason = LanguageManager.Instance.GetTextValue("Big2Rules.AttemptedMoveNotNull");
        }
        if (valid)
        {
            for (int i = 0; i < myCards.Count; i++)
            {
                if (myCards[i].selected)
                {
                    // A sixth selected card stops the scan. By then the first five cards have
                    // already been unmarked.
                    if (cardsSelected >= 5)
                    {
                        valid = false;
                        reason = LanguageManager.Instance.GetTextValue("Big2Rules.InvalidPokerHand");
                        break;
                    }
                    tmpMove[cardsSelected++] = myCards[i].cardValue;
                    myCards[i].selected = false;
                }
            }
        }
        if (valid)
        {
            attemptedMove = new int[cardsSelected];
            for (int i = 0; i < cardsSelected; i++)
            {
                attemptedMove[i] = tmpMove[i];
            }
            // Sorted ascending so Big2Rules and the straight check below see the cards in value
            // order.
            System.Array.Sort(attemptedMove);
        }
        if (valid && next != position)
        {
            valid = false;
            reason = "next = " + next + " position = "+position;
        }
        if (valid && !Big2Rules.ValidMove(attemptedMove))
        {
            valid = false;
            reason = "Not a valid move";
            // A five-card play whose ranks run 8, 9, 10, 11, 12 in sorted order gets a more
            // specific reason in place of the generic one.
            if (attemptedMove.Length == 5) {
                bool isStraight = true;
                for (int i=0; i<5; i++) {
                    if (Big2Rules.getRank(attemptedMove[i]) != 8 + i) {
                        isStraight = false;
                        break;
                    }
                }
                if (isStraight) {
                    reason = "J,Q,K,A,2 is not a valid straight";
                }
            }
        }

        if (!valid)
        {
            Debug.Log("Error " + reason);
            ShowToast("Invalid Move", reason);
            // Cleared so the player can pick again, unless it is the move still awaiting the answer.
            if (!pending)
            {
                attemptedMove = null;
            }
            playerInfoUI.DeselectAll();
        }
        else
        {
            StopMoveCountDown();
            playerInfoUI.HideAttemptedMove(attemptedMove);
            playerInfoUI.DisablePlay();
            SetTableCardsToAttemptedMove();
            _connector.sendMove(position, attemptedMove);
        }
    }


    public void EnablePlay()
    {
        StartMoveCountDown("Enable Play");
        next = position;
        playerInfoUI.EnablePlay();
    }

    public override bool IsMyTurn()
    {
        return next == position;
    }
}
