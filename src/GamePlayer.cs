/*
 * Holds one seat's game state and passes it on to an optional PlayerUIInterface: position, hand,
 * whose turn is next, the move to beat, the last round winner and profile data such as alias,
 * score and streak. The hand is kept as CardObjects sorted by card value, which getSmallCard,
 * getBigCard and getSmallestOfHighestCards rely on. GotTable resets everything when a seat is
 * taken, DealtHand loads a new hand and decides who leads, and setCurrentGameState rebuilds the
 * same fields from a full snapshot. Subclasses override the virtual hooks for moves, rejections
 * and scoring. Every UI update is skipped when no UI is attached.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GamePlayer : AlertItemCallback
{
    public ServerConnector _connector;
    public int[] cardsLeft;
    public int[] moveToBeat;
    public int consecutivePass;
    public string alias;
    public int score;
    public int played;
    public int streak;
    public Sprite sprite;

    public PlayerUIInterface playerInfoUI;

    public int _position = -1;
    public List<CardObject> myCards = new List<CardObject>();
    public CardObject[] justPlayed = new CardObject[0];
    public int lastWinner = -1;
    public bool firstMove = true;
    /// <summary>
    /// -1 means this seat does not know who moves next; any other value is a seat position.
    /// </summary>
    public int next = -1;
    
    /// <summary>
    /// Virtual so subclasses can react to seat changes. The methods of this class assign through
    /// this property rather than writing _position directly.
    /// </summary>
    public virtual int position
    {
        get
        {
            return _position;
        }
        set
        {
            _position = value;
        }
    }

    public void resetGameState()
    {
        next = -1;
        moveToBeat = null;
        consecutivePass = 0;
        lastWinner = -1;
        firstMove = true;
    }
    /// <summary>
    /// Rebuilds state from a snapshot. If next is -1 and a last winner is known, that winner leads.
    /// If neither is known, this seat leads only when its lowest card has value 0; otherwise next
    /// stays -1.
    /// </summary>
    public virtual void setCurrentGameState(int position, int next, int[] cardsLeft, int[] moveToBeat, int consecutivePass,
                                     int[] cards, int lastWinner, int[] tablecard)
    {
        this.position = position;
        this.next = next;
        this.cardsLeft = cardsLeft;
        this.moveToBeat = moveToBeat;
        this.consecutivePass = consecutivePass;
        this.lastWinner = lastWinner;
        if (next == -1)
        {
            firstMove = true;
        }
        else
        {
            firstMove = false;
        }
        // A known winner of the last round leads when the snapshot names no one to move.
        if (lastWinner != -1 && next == -1) {
            this.next = lastWinner;
        }
        
        // Sorts the caller's array in place, so myCards ends up in ascending order.
        System.Array.Sort(cards);
        myCards.Clear();
        // An empty hand leaves justPlayed and the choice of leader as earlier calls set them.
        if (cards.Length > 0) {
            for (int i = 0; i < cards.Length; i++)
            {
                myCards.Add(new CardObject(cards[i]));
            }

            if (myCards.Count > 13) {
                Debug.LogError("Set current size > 13");
            }
            if (firstMove && lastWinner == -1) {
                // getSmallCard needs the sorted, non-empty hand built just above.
                if (getSmallCard() == 0) {
                    this.next = position;
                }
                else {
                    this.next = -1;
                }
            }
            if (null != tablecard) {
                justPlayed = new CardObject[tablecard.Length];
                for (int i = 0; i < tablecard.Length; i++) {
                    justPlayed[i] = new CardObject(tablecard[i]);
                }

            } else {
                justPlayed = new CardObject[0];
            }
        }
    }

    /// <summary>
    /// Returns the lowest card by value. Throws if the hand is empty.
    /// </summary>
    public int getSmallCard() {
        return myCards[0].cardValue;
    }

    public int getBigCard() {
        return myCards[myCards.Count-1].cardValue;
    }

    /// <summary>
    /// Walks down from the highest card for as long as each next card is exactly one value lower,
    /// then returns the bottom of that run. For a hand of 3, 7, 8, 9 it starts at 9, takes 8 and 7,
    /// stops at 3 and returns 7.
    /// </summary>
    public int getSmallestOfHighestCards()
    {
        int cardValue = getBigCard();
        for (int i = 1; i < myCards.Count; i++)
        {
            if (myCards[myCards.Count-1-i].cardValue == cardValue - 1)
            {
                cardValue -= 1;
            }
            else
            {
                break;
            }
        }
        return cardValue;
    }

    /// <summary>
    /// Replaces the hand and picks the leader: the last round's winner if there is one, otherwise
    /// this seat when it holds card 0, otherwise -1. Throws on an empty hand when lastWinner is -1.
    /// </summary>
    public virtual void DealtHand(int[] hand)
    {
        justPlayed = new CardObject[0];
        System.Array.Sort(hand);
        myCards.Clear();
        for (int i = 0; i < hand.Length; i++)
        {
            myCards.Add(new CardObject(hand[i]));
        }
        if (myCards.Count > 13)
        {
            Debug.LogError("Deal size > 13");
        }
        firstMove = true;
        next = -1;
        if (lastWinner == -1) {
            if (getSmallCard() == 0) {
                next = position;
            }
        }
        else {
            next = lastWinner;
        }
        moveToBeat = null;
        UpdateCardsLeft();
    }
    
    public virtual void GotTable(string tablename, int position)
    {
        this.position = position;
        myCards = new List<CardObject>();
        justPlayed = new CardObject[0];
        lastWinner = -1;
        firstMove = true;
        next = -1;
        moveToBeat = null;
        consecutivePass = 0;
    }
    
    public virtual void GotMove(int pos, int remaining, int[] cards, int[] achievementIds, int pointMultiplier)
    {

    }
    
    public virtual void RejectedMove(bool shouldResend, string reason)
    {
        
    }
    
    public virtual void SendScore(int[] scores, int[] cards, int[] achievementIds, float[] scoreMultiplier, float[] scoreInsurance, int pointMultiplier, bool didNotDingDai)
    {
    }

    public virtual void SetName(string name)
    {
        alias = name;
        if (playerInfoUI) {
            playerInfoUI.SetName(name);
        }
    }

    public void SetMessage(string message)
    {
        if (playerInfoUI) {
            playerInfoUI.SetMessage(message);
        }
    }

    public virtual void SetSprite(Sprite sprite)
    {
        this.sprite = sprite;
        if (playerInfoUI) {
            playerInfoUI.SetSprite(sprite);
        }
    }

    public virtual void SetDisconnected()
    {
        if (playerInfoUI) {
            playerInfoUI.GrayOutSprite(true);
        }
    }

    public virtual void SetReconnected()
    {
        if (playerInfoUI) {
            playerInfoUI.GrayOutSprite(false);
        }
    }

    protected void UpdateCardsLeft()
    {
        if (playerInfoUI != null) {
            playerInfoUI.SetCardLeft(myCards.Count);
        }
    }

    public void SetCardsLeft(int cardsLeft)
    {
        if (playerInfoUI != null) {
            playerInfoUI.SetCardLeft(cardsLeft);
        }
    }

    public void SetScoreAndRound(int score, int round, int streak) 
    {
        this.score = score;
        this.played = round;
        this.streak = streak;
        if (playerInfoUI != null) {
            playerInfoUI.SetScoreAndRounds(score, round, streak);
        }
    }

    public void SetPlayedCards(int[] cards)
    {
        if (playerInfoUI) {
            playerInfoUI.SetPlayedCards(cards);
        }
    }

    /// <summary>
    /// A disconnected user clears the seat, including position through the virtual property. The
    /// streak keeps whatever value it had.
    /// </summary>
    public void SetGamePlayerInfo(MultiPeerClientInterface.UserInfo userinfo)
    {
        if (userinfo.connected)
        {
            alias = userinfo.alias;
            score = userinfo.score;
            played = userinfo.played;
            sprite = userinfo.sprite;
            
            if (playerInfoUI)
            {
                playerInfoUI.SetPlayerInfo(this);
                playerInfoUI.SetScoreAndRounds(score, played, streak);
            }
            

        }
        else
        {
            position = -1;
            alias = string.Empty;
            score = 0;
            played = 0;
            sprite = null;

            if (playerInfoUI)
            {
                playerInfoUI.SetPlayerInfo(this);
            }
        }
    }

    /// <summary>
    /// Null clears the seat. Otherwise the profile is copied, and if a UI is attached the headshot
    /// is grayed out or restored to match userinfo.disconnected.
    /// </summary>
    public void SetGamePlayerInfo(UserInfo userinfo) {
        if (userinfo == null) {
            position = -1;
            alias = string.Empty;
            score = 0;
            played = 0;
            streak = 0;
            sprite = null;
            if (playerInfoUI) {
                playerInfoUI.SetPlayerInfo(this);
            }
        } else {
            alias = userinfo.alias;
            score = userinfo.score;
            played = userinfo.played;
            streak = userinfo.streak;
            Debug.Log("setting sprite???");
            Debug.Log(userinfo.sprite);
            sprite = userinfo.sprite;
            if (playerInfoUI) {
                playerInfoUI.SetPlayerInfo(this);
                playerInfoUI.SetScoreAndRounds(score, played, streak);
                if (userinfo.disconnected) {
                    SetDisconnected();
                }
                else {
                    SetReconnected();
                }
            }            
        }
    }

    public override void AlertCallback(int index)
    {

    }

    public virtual void UsingPregameItem(int[] itemIDs)
    {
        if (playerInfoUI) {
            playerInfoUI.UsingPregameItems(itemIDs);
        }
    }
}
