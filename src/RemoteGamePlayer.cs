/*
 * Follows another player's seat from server events: the base state, the cards they play, a
 * per-turn countdown bar and their running score. GotMove moves the turn on around four seats.
 * When this seat is the one to move next, it starts the countdown. Update then reduces _timeLeft
 * each frame and sends the fraction left to the UI until this seat's own move arrives.
 */
using UnityEngine;

public class RemoteGamePlayer : GamePlayer {
    private float _timeLeft = 0;
    private bool _isCountingDown = false;

    private float _moveTime = 15; //Server sends this data during connection setup.

    public RemoteGamePlayer()
    {

    }
    // Use this for initialization
    void Start () 
    {
	}
    // Update is called once per frame
    void Update()
    {
        if (_isCountingDown)
        {
            _timeLeft -= Time.deltaTime;
            // The fraction of the turn left; for example, 9 s left of 15 shows 0.6.
            playerInfoUI.SetCountDownPercentage(_timeLeft / _moveTime);
        }
    }

    public void setCurrentGameState(int position, int next, int[] cardsLeft, int[] moveToBeat, int consecutivePass,
         int[] cards, int lastWinner, bool midGame, int[] tablecard)
    {
        base.setCurrentGameState(position, next, cardsLeft, moveToBeat, consecutivePass, cards, lastWinner, tablecard);

        // Compares the next passed in, not any value the base call put in its place. When it is
        // this seat's turn mid-game, its old play is cleared; otherwise the table cards are shown.
        if (midGame && next == position)
        {
            if (playerInfoUI)
            {
                playerInfoUI.SetPlayedCards(null);
                
            }
        }
        else
        {
            if (playerInfoUI)
            {
                playerInfoUI.SetPlayedCards(tablecard);
            }
        }
    }

    public override void SetName(string name)
    {
        Debug.Log("Setting name in remote player " + name);
        alias = name;
        if (playerInfoUI) {
            if (name == null) {
                playerInfoUI.HideHeadshot();
            } else {
                playerInfoUI.ShowHeadshot();
                playerInfoUI.SetName(name);
            }
        }
    }

    public override void GotMove(int pos, int remaining, int[] cards, int[] achievementIds, int pointMultiplier)
    {
        firstMove = false;
        if (pos == position) {
            _isCountingDown = false;
            playerInfoUI.HideCountDown();
            SetPlayedCards(cards);
        }

        // No cards left means pos won the round. pos becomes lastWinner, which DealtHand makes the
        // leader of the next hand.
        if (remaining == 0) {
            next = -1;
            lastWinner = pos;
            moveToBeat = null;
        }
        else {
            next = (pos + 1)%4;
            // True when this seat sits directly after pos. For example, position 0 after pos 3
            // gives (0 - 3 + 4) % 4 = 1.
            if ((position - pos + 4)%4 == 1) {
                _isCountingDown = true;
                playerInfoUI.ShowCountDown();
                _moveTime = _connector.oneMoveTime; //Use Server Defined Move Time

                _timeLeft = _moveTime; //Because we are in new turn, reset timer to initial value.
                playerInfoUI.SetCountDownPercentage(1);//Progress Bar
                playerInfoUI.SetPlayedCards(null);
            }
        }

                
        
    }

    public override void SendScore(int[] scores, int[] cards, int[] achievementIds, float[] scoreMultiplier, float[] scoreInsurance, int pointMultiplier, bool didNotDingDai)
    {
        if (scores[position] > 0) {
            // A positive result is scaled by the multiplier and anything else by the insurance.
            // The int cast drops the fraction, so -7 × 0.5 gives -3. The streak counts consecutive
            // positive results.
            score = score + (int)(scores[position] * scoreMultiplier[position]);
            streak++;
        } else {
            score = score + (int)(scores[position] * scoreInsurance[position]);
            streak = 0;
        }
        played = played + 1;
        if (playerInfoUI != null) {
            playerInfoUI.SetScoreAndRounds(score, played, streak);
        }
    }
}
