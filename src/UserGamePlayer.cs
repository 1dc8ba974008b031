/*
 * Drives the local player's turns in a four-seat card game. It keeps the hand, works out which
 * moves are legal, validates and sends the chosen move, and runs a per-turn countdown that plays a
 * move automatically when it expires. DealtHand and setCurrentGameState list every scoring
 * combination of the hand through AnalyseHand. GotMove advances shared turn state (next,
 * moveToBeat, consecutivePass, cardsLeft) and prunes played cards with RemoveAvailables, and
 * UpdateAvailables filters those lists against the move to beat when the turn reaches this seat.
 * attemptedMove holds a move sent but not yet echoed back, which GotMove checks against the
 * server's report.
 */
using SmartLocalization;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class UserGamePlayer : GamePlayer {
    public GameObject[] playedCards;
    /// <summary>
    /// Move sent or awaiting confirmation; while non-null it blocks a new SendMove. It is cleared
    /// when GotMove sees it echoed back, on rejection or on cancel.
    /// </summary>
    protected int[] attemptedMove;
    public bool single;
    public bool activated;
    
    /// <summary>
    /// Moves legal right now, rebuilt by UpdateAvailables; when a move must be beaten, entry 0 is
    /// the pass move, which SendForcedMove relies on.
    /// </summary>
    List<Move> availableMoves = new List<Move>();
    /// <summary>
    /// Scoring combinations of the current hand grouped by size, built by AnalyseHand and pruned by
    /// RemoveAvailables as cards are played.
    /// </summary>
    List<Move> my5Moves = new List<Move>();
    List<Move> my3Moves = new List<Move>();
    List<Move> my2Moves = new List<Move>();
    List<Move> my1Moves = new List<Move>();
    /// <summary>
    /// Cursor into availableMoves for SelectNextAvailable; reset to -1 so the next press starts at
    /// entry 0.
    /// </summary>
    int helpMoveIndex = -1;
    /// <summary>
    /// When set, the countdown still expires and hides, but no forced move is sent.
    /// </summary>
    public bool _ignoreCountDown;

    protected bool isMoveCountDown;
    protected float moveCountDown;

    protected bool isNextCountDown;
    protected float nextCountDown;

	private bool forceQuit;
	
    public bool _shouldCountDown = true;
    /// <summary>
    /// Defaults used until UsingPregameItem overwrites them from the connector; _firstMoveTime also
    /// scales the bar while firstMove is set.
    /// </summary>
    private float _firstMoveTime = 30f;
    private float _moveTime = 15f;

    public List<int> cardsForShow;

    private Move _passMove;
    public Sprite _defaultImage;
    public InHandScript _inHAND;
    
    public override int position { 
        get {
            return _position;
        }
        set {
            _position = value;
        }
    }
    /// <summary>
    /// cardsLeft is sized for four seats here and refilled with 13 on each deal.
    /// </summary>
    void  Start() {
        cardsLeft = new int[4];
        _passMove = new Move(new List<int>(), 0);

        // Falls back to the object named 5inHAND when the reference isn't assigned.
        if (_inHAND == null) {
            GameObject inHandGO = GameObject.Find("5inHAND");
            _inHAND = inHandGO.GetComponent<InHandScript>();
        }
    }

    private float _timeLeft;
    private bool isCountingDown;
    /// <summary>
    /// While counting, the bar shows time left over the full allowance: with _moveTime 15 and 6
    /// seconds left it shows 0.4. Once below zero the countdown stops before the forced move, so
    /// the move fires only once.
    /// </summary>
    void  Update() {
        if (isCountingDown) {
            _timeLeft -= Time.deltaTime;
            // The first move of a hand uses the longer allowance as denominator, matching the
            // _timeLeft set in DealtHand.
            if (firstMove) {
                playerInfoUI.SetCountDownPercentage(_timeLeft/_firstMoveTime);
            } else {
                playerInfoUI.SetCountDownPercentage(_timeLeft/_moveTime);
            }
            if(_timeLeft < 0) {
                StopMoveCountDown();
                if (!_ignoreCountDown) {
                    SendForcedMove();
                }
            }
        }
    }
     
    public void setConnector(ServerConnector connector) {
        _connector = connector;
    }

    /// <summary>
    /// Rebuilds the move lists from the restored hand before redrawing the table and the hand.
    /// </summary>
    public override void  setCurrentGameState(int position, int next, int[] cardsLeft, int[] moveToBeat, int consecutivePass, int[] cards, int lastWinner, int[] tablecard) {
        base.setCurrentGameState(position, next, cardsLeft, moveToBeat, consecutivePass, cards, lastWinner, tablecard);
        
        AnalyseHand();

        playerInfoUI.SetPlayedCards(tablecard);
        playerInfoUI.SetCards(myCards.ToArray());
        _inHAND.CardsOn();
    }

    /// <summary>
    /// Restarts the turn only if it belongs to this seat and the game isn't over; otherwise play is
    /// disabled.
    /// </summary>
    public void GameResumed() {
        if (next == position && !_connector.gameOver) {
            Debug.Log("Game resumed here!!!");
            UpdateAvailables();
            playerInfoUI.EnablePlay();
            StartMoveCountDown( "Game Resumed" );
        } else {
            Debug.Log("Game resumed here!!! " + next + " " + _connector.gameOver);
            playerInfoUI.DisablePlay();
        }
    }

    public void ClearHand() {
        playerInfoUI.SetPlayedCards( null );
        playerInfoUI.SetCards( new CardObject[0] );
    }
    
    public override void DealtHand(int[] hand) {
        base.DealtHand(hand);
    
        AnalyseHand();

        playerInfoUI.SetPlayedCards(null);
        playerInfoUI.SetCards( myCards.ToArray() );
        
        // Every seat starts a deal with 13 cards.
        for (int i=0; i<4; i++) {
            cardsLeft[i] = 13;
        }
        
        if (next == position) {
            UpdateAvailables();
            playerInfoUI.EnablePlay();
            // StartMoveCountDown sets _timeLeft to _moveTime, so the first-move allowance must be
            // assigned after the call. If a countdown was already running it isn't restarted, but
            // its time is still reset here.
            StartMoveCountDown( "dealt hand" );
            _timeLeft = _firstMoveTime;
        } else {
            playerInfoUI.DisablePlay();
        }
        
        _inHAND.CardsOn();
        
    }

    /// <summary>
    /// Enumerates every combination of 1, 2, 3 and 5 cards in hand order, using nested loops that
    /// share one list. Each level appends its card and removes it at its own index after its inner
    /// loop, so temp always holds exactly the current path. A combination is kept only when its
    /// rule check scores above -1. With 13 cards this checks 78 pairs, 286 triples and 1287
    /// five-card hands; the four-card level only extends the path and is never scored.
    /// </summary>
    void AnalyseHand() {
        availableMoves.Clear();
        my5Moves.Clear();
        my3Moves.Clear();
        my2Moves.Clear();
        my1Moves.Clear();
        
        int score = -1;
        List<int> temp = new List<int>();

        for (int i=0; i<myCards.Count; i++ ) {
            temp.Add(myCards[i].cardValue);
            
            // Singles are always kept, scored by their card value.
            Move move = new Move(temp, myCards[i].cardValue);
            my1Moves.Add(move);
            
            for (int j=i+1; j<myCards.Count; j++) {
                temp.Add(myCards[j].cardValue);
                
                score = Big2Rules.isPair(temp.ToArray());
                
                if (score > -1 ) {
                    my2Moves.Add(new Move(temp, score));
                }
                
                for (int k=j+1; k<myCards.Count; k++) {
                    temp.Add(myCards[k].cardValue);  
                    
                    score = Big2Rules.isThreeOfAKind(temp.ToArray());
                    
                    if (score > -1) {
                        my3Moves.Add(new Move(temp, score));
                    }

                    for (int l=k+1; l<myCards.Count; l++) { 
                        temp.Add(myCards[l].cardValue);  
                        
                        for (int m=l+1; m<myCards.Count; m++) { 
                            temp.Add(myCards[m].cardValue);  
                            
                            score = Big2Rules.scoreForFiveCards(temp.ToArray());
                            
                            if (score > -1) {
                                my5Moves.Add(new Move(temp, score));
                            }
                            
                            temp.RemoveAt(4);
                        }
                        temp.RemoveAt(3);
                    }
                    temp.RemoveAt(2);
                }
                temp.RemoveAt(1);
            }
            temp.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// For each played card, removes the one single holding it and every pair, triple and five-card
    /// move that contains it. Each list is walked through a copy, because removing from a List
    /// inside its own foreach would throw.
    /// </summary>
    void RemoveAvailables(int[] cards) {
        List<Move> moves = new List<Move>();
        for (int x=0; x<cards.Length; x++) {
            moves.Clear();
            moves.AddRange(my1Moves);
            foreach (Move move in moves) {
                if (move.containsCard(cards[x])) {
                    my1Moves.Remove(move);
                    // A card appears in only one single, so the search can stop here.
                    break;
                }
            }
            moves.Clear();
            moves.AddRange(my2Moves);
            foreach (Move move in moves) {
                if (move.containsCard(cards[x])) {
                    my2Moves.Remove(move);
                }
            }
            moves.Clear();
            moves.AddRange(my3Moves);
            foreach (Move move in moves) {
                if (move.containsCard(cards[x])) {
                    my3Moves.Remove(move);
                }
            }
            moves.Clear();
            moves.AddRange(my5Moves);
            foreach (Move move in moves) {
                if (move.containsCard(cards[x])) {
                    my5Moves.Remove(move);
                }
            }
        }
    }

    /// <summary>
    /// Picks legal moves by the shape of moveToBeat. With nothing to beat, this seat leads.
    /// Otherwise it may play moves of the same size with a higher score (for five cards, those
    /// canPlay accepts), with a pass placed first.
    /// </summary>
    void UpdateAvailables() {
        helpMoveIndex = -1;
        availableMoves.Clear();
        if (moveToBeat == null || moveToBeat.Length == 0) {
            // Opening lead with no previous winner: only combinations that include card 0 may be
            // played.
            if ((firstMove) && (lastWinner == -1)) {
                foreach (Move move in my1Moves) {
                    if (move.containsCard(0)) {
                        availableMoves.Add(move);
                    }
                }
                foreach (Move move in my2Moves) {
                    if (move.containsCard(0)) {
                        availableMoves.Add(move);
                    }
                }
                foreach (Move move in my3Moves) {
                    if (move.containsCard(0)) {
                        availableMoves.Add(move);
                    }
                }
                foreach (Move move in my5Moves) {
                    if (move.containsCard(0)) {
                        availableMoves.Add(move);
                    }
                } 
            } else {

                // When the next seat holds one card, a leading single is limited to the last entry
                // of my1Moves.
                if ( cardsLeft[ (position+1) % 4] == 1 ) {
                    availableMoves.Add(my1Moves[ my1Moves.Count - 1 ]);
                } else {
                    availableMoves.AddRange(my1Moves);
                }
                
                availableMoves.AddRange(my2Moves);
                
                availableMoves.AddRange(my3Moves);
                
                availableMoves.AddRange(my5Moves);

            }
            
        } else if (moveToBeat.Length == 1) {

            // The same rule applies when answering a single: only that last single is offered, and
            // a pass only if it can't beat. With moveToBeat [20] and a last single scoring 25, the
            // single alone is offered and no pass.
            if ( cardsLeft[ (position+1) % 4] == 1 ) {
                Move move = my1Moves[ my1Moves.Count - 1 ];
                if ( move._score > moveToBeat[0] ) {
                    availableMoves.Add(move);
                } else {
                    availableMoves.Add(_passMove);
                }
            } else {
                availableMoves.Add(_passMove);

                foreach (Move move in my1Moves) {
                    if (move._score > moveToBeat[0]) {
                        availableMoves.Add(move);
                    }
                }
            }
        } else if (moveToBeat.Length == 2) {
            
            availableMoves.Add(_passMove);
            // The table pair is scored by the same rule, so the scores compare directly.
            int score = Big2Rules.isPair(moveToBeat);
            
            foreach (Move move in my2Moves) {
                if (move._score > score) {
                    availableMoves.Add(move);
                }
            }
            
        } else if (moveToBeat.Length == 3) {
            
            availableMoves.Add(_passMove);
            int score = Big2Rules.isThreeOfAKind(moveToBeat);
            
            foreach (Move move in my3Moves) {
                if (move._score > score) {
                    availableMoves.Add(move);
                }
            }
            
        } else if (moveToBeat.Length == 5) {

            availableMoves.Add(_passMove);

            foreach (Move move in my5Moves) {
                // Five-card moves are ranked by canPlay rather than by score; a result of 0 counts
                // as playable.
                if (Big2Rules.canPlay(move._cards, moveToBeat) == 0) {
                    availableMoves.Add(move);
                }
            }
         
        }
    }

    /// <summary>
    /// Cycles the suggestion cursor and selects that move's cards in the hand. The pass move is
    /// skipped: with [pass, A, B], presses select A, B, A… because the cursor wraps from 2 to 0 and
    /// then jumps to 1.
    /// </summary>
    public void SelectNextAvailable() {
        if (availableMoves.Count > 0) {
            helpMoveIndex = (helpMoveIndex+1) % availableMoves.Count;
            if (availableMoves[helpMoveIndex]._cards.Length == 0) {
                helpMoveIndex = (helpMoveIndex+1) % availableMoves.Count;
            }
            ((UserPlayerUI)playerInfoUI).SelectMove(availableMoves[helpMoveIndex]._cards);
        }
    }

    public void DeselectAll() {
        foreach (CardObject card in myCards) {
            card.selected = false;
        }
        
        playerInfoUI.DeselectAll();
    }

    /// <summary>
    /// Plays entry 0 on timeout, which is the pass whenever there is a move to beat and otherwise
    /// the first legal lead. It goes through the same UI and connector steps as SendMove, but
    /// without the player's selection.
    /// </summary>
    public void SendForcedMove() {

        attemptedMove = availableMoves[0]._cards;
        playerInfoUI.HideAttemptedMove(attemptedMove);
        playerInfoUI.DisablePlay();
        SetTableCardsToAttemptedMove();

        _connector.sendMove(position, availableMoves[0]._cards);
    }

    /// <summary>
    /// Validates the selected cards in stages, each skipped once isValid is false so the first
    /// failure's message wins. The stages are: a pending move, more than five cards, an opening
    /// move without card 0, not this seat's turn, and then canPlay. Selected cards are deselected
    /// as they are read.
    /// </summary>
    public virtual void SendMove() {

        int[] attemptedCardValues = new int[5];
        int numCardsSelected = 0;

        bool isValid = true;
        string message = string.Empty;

        // A move already awaiting the server or the confirmation alert blocks a second send; on
        // failure that pending move is kept.
        bool pending = attemptedMove != null;
        if (pending) {
            isValid = false;
            message = LanguageManager.Instance.GetTextValue("Big2Rules.AttemptedMoveNotNull");
        }
                
        if (isValid) {
            for (int i = 0; i < myCards.Count; i++) {
                if (myCards[i].selected) {
                    
                    // A sixth selected card fails as an invalid hand.
                    if (numCardsSelected >= 5) {
                        isValid = false;
                        message = LanguageManager.Instance.GetTextValue("Big2Rules.InvalidPokerHand");
                        break;
                        
                    }
                    attemptedCardValues[numCardsSelected] = myCards[i].cardValue;
                    numCardsSelected++;
                    
                    myCards[i].selected = false;
                }
            }
        }
        
        if (isValid ) {
            attemptedMove = new int[numCardsSelected];
            for (int i = 0; i < numCardsSelected; i++) {
                attemptedMove[i] = attemptedCardValues[i];
            }
            
            if (lastWinner == -1 && firstMove) {
                bool foundFirst = false;
                for (int i = 0; i < attemptedMove.Length; i++) {
                    if (attemptedMove[i] == 0) {
                        foundFirst = true;
                    }
                }
                
                if (!foundFirst) {
                    isValid = false;
                    print("no 3d");
                    message = LanguageManager.Instance.GetTextValue("Big2Rules.FirstMoveMustHave3D");
                }
            }
            
            // Sorted ascending; GotMove compares the server's cards with this array position by
            // position, so order matters.
            Array.Sort(attemptedMove);
        }
        
        if (isValid && next != position) {
            isValid = false;
            message = "next = " + next + " position = " + position;
        }
        
        if (isValid ) {
            Big2Rules.Big2ErrorCode code = Big2Rules.canPlay(attemptedMove, moveToBeat);
            if ( code != Big2Rules.Big2ErrorCode.NoError ) {
                Debug.Log("Big 2 rules violation");
                isValid = false;
                switch (code) {
                case Big2Rules.Big2ErrorCode.WaShiCannotPass:
                    message = LanguageManager.Instance.GetTextValue("Big2Rules.WaShiCannotPass");
                    break;
                case Big2Rules.Big2ErrorCode.InvalidPokerHand:
                    message = LanguageManager.Instance.GetTextValue("Big2Rules.InvalidPokerHand");
                    break;
                case Big2Rules.Big2ErrorCode.WrongNumberOfCards:
                    message = LanguageManager.Instance.GetTextValue("Big2Rules.WrongNumberOfCards");
                    break;
                case Big2Rules.Big2ErrorCode.CannotBeatMove:
                    message = LanguageManager.Instance.GetTextValue("Big2Rules.CannotBeatMove");
                    break;
                }
                Debug.Log("error code =" + code + " !!!!  " + message);
            }
            
        }
        // When the next seat holds one card, two choices go through a confirmation alert instead
        // of being sent. One is leading with or answering a single using a card below
        // getSmallestOfHighestCards; the other is passing on a single that getBigCard would beat.
        // attemptedMove stays set while the alert is open, which blocks further SendMove calls
        // until AlertCallback.
        if (isValid && cardsLeft[(position+1)%4] == 1) {
            if (attemptedMove.Length == 1) {
                if (moveToBeat == null || moveToBeat.Length <= 1) {
                    if (attemptedMove[0] < getSmallestOfHighestCards()) {
                        ConfirmMove();
                        return;
                    }
                }
            } else if (attemptedMove.Length == 0) {
                if (moveToBeat != null && moveToBeat.Length == 1) {
                    if (getBigCard() > moveToBeat[0]) {
                        ConfirmMove();
                        return;
                    }
                }
            }
        }

        // On failure, a fresh attempt is discarded and the selection cleared. On success, the
        // countdown stops before sending so it can't force a second move.
        if (!isValid) {
            ShowToast("Invalid Move", message);
            if (!pending) {
                attemptedMove = null;
            }
            playerInfoUI.DeselectAll();
        } else {
            
            StopMoveCountDown();
            playerInfoUI.HideAttemptedMove(attemptedMove);
            playerInfoUI.DisablePlay();
            SetTableCardsToAttemptedMove();

            _connector.sendMove(position, attemptedMove);
        }
    }
    
    private void ConfirmMove() {
        playerInfoUI.ShowAlert(
            "Alert.ConfirmMove",
            "Alert.NextPlayerLastCardWarning",
            this,
            new string[]{"Alert.Yes", "Alert.No"}
        );
    }
    
    /// <summary>
    /// Answer to ConfirmMove: index 0 sends the held move the same way SendMove does; index 1
    /// discards it and clears the selection.
    /// </summary>
    public override void AlertCallback(int index) {
        if (index == 0) {
            StopMoveCountDown();
            playerInfoUI.HideAttemptedMove(attemptedMove);
            playerInfoUI.DisablePlay();
            SetTableCardsToAttemptedMove();
            
            _connector.sendMove(position, attemptedMove);
        } else if (index == 1) {
            attemptedMove = null;
            playerInfoUI.DeselectAll();
        }
        
    }

    /// <summary>
    /// Applies a move the server reports for any seat, passes included. For this seat, the echo is
    /// checked against attemptedMove and the cards leave the hand. Turn order, cards left and the
    /// move to beat then advance, and if the turn now belongs to this seat its legal moves and
    /// countdown start.
    /// </summary>
    public override void GotMove(int pos, int remaining, int[] cards, int[] achievementIds, int pointMultiplier) {
        firstMove = false;

        if (pos == position) {
            
            bool sameThing = true;
            
            // A mismatch, or a move while none was pending, means the server recorded something
            // else: the countdown stops and the table shows the server's cards.
            if (attemptedMove == null || cards.Length != attemptedMove.Length) {
                sameThing = false;
            } else {
                for (int i=0; i<cards.Length; i++) {
                    if (cards[i] != attemptedMove[i]) {
                        sameThing = false;
                        break;
                    }
                }
            }
            if (sameThing) {
                attemptedMove = null;
            } else {
                StopMoveCountDown();
                playerInfoUI.DeselectAll();
                RejectedMove(false, "different move from server");
                playerInfoUI.SetPlayedCards( cards );
                ShowToast("Error", "Please check your connection!");
            }
            
            for (int i=0; i<cards.Length; i++) {
                // Relies on CardObject equality to match the new object built from the card value
                // with the one in hand.
                myCards.Remove(new CardObject(cards[i]));
            }
            playerInfoUI.SetCards( myCards.ToArray() );
            
        } else {
            // Another seat moved while a move was pending, so that move is dropped.
            if (attemptedMove != null) {
                RejectedMove(false, "not my turn");
                attemptedMove = null;
            }
            
            if (cards == null || cards.Length == 0) {
                PlaySound();
            } else {
                PlaySound();
            }
        }

        // Seats rotate 0→1→2→3→0.
        next = (pos+1)%4;
        cardsLeft[pos] = remaining;
        
        // Three passes in a row clear the move to beat, so the seat that played last leads freely.
        if (cards == null || cards.Length == 0) {
            consecutivePass ++;
            if (consecutivePass == 3) {
                moveToBeat = null;
            }
            
        } else {
            consecutivePass = 0;
            moveToBeat = cards;
        }
        
        if ( pos == position ) {
            RemoveAvailables(cards);
        } else if ( next == position ) {
            playerInfoUI.SetPlayedCards(null);
        }
        
        // A seat that empties its hand becomes lastWinner and next; no countdown starts.
        if (remaining == 0) {
            next = pos;
            lastWinner = pos;
        } else if (next == position) {
            UpdateAvailables();
            playerInfoUI.EnablePlay();
            StartMoveCountDown( "got move" );
        }

        if (position == pos) {

            if ( achievementIds != null ) {
                AchievementManager.Instance().earnedAchievements( achievementIds );
                
                bool showPopUp = true;
                // The points popup is not shown for remote server games.
                if (_connector.getServerType() == ServerConnector.ServerType.Remote) {
                    showPopUp = false;
                }
                Big2PhotonClient.Instance().AddPoints( AchievementManager.Instance().totalPointsForAchievements(achievementIds), showPopUp, pointMultiplier );
                
                for (int i=0; i<achievementIds.Length; i++) {
                    AlrilioLog.LogDebug("GOT ACHIEVEMENTS!!!! " + achievementIds[i]);
                    // Achievement ids index directly into the array from getAchievements.
                    Achievement ach = AchievementManager.Instance().getAchievements()[ achievementIds[i] ];
                    playerInfoUI.ShowAchievement(ach, 0, pointMultiplier);
                }
            }
        }
    }
    
    IEnumerator DelayShowScoreSheet() {
        yield return new WaitForSeconds(1f);
        Debug.Log("DelayShowScoreSheet");
    }
    
    /// <summary>
    /// Restores the attempted cards to the hand view and clears the pending move. Play is
    /// re-enabled only when shouldResend is true, and the countdown isn't restarted.
    /// </summary>
    public override void RejectedMove(bool shouldResend, string reason) {
        Debug.Log("Rejected Move " + reason);
        ShowToast("Rejected Move ", reason);
        playerInfoUI.SetPlayedCards(null);
        playerInfoUI.UnhideAttemptedMove();
        attemptedMove = null;
        if (shouldResend) {
            playerInfoUI.EnablePlay();
        }
    }
    

    protected void SetTableCardsToAttemptedMove() {
        playerInfoUI.SetPlayedCards(attemptedMove);
    }
    
    private void StartNextCountDown() {
    }

    /// <summary>
    /// Does nothing when _shouldCountDown is false; a countdown already running keeps its remaining
    /// time instead of restarting.
    /// </summary>
    protected void StartMoveCountDown( string reason ) {
        if (_shouldCountDown ) {
            if ( isCountingDown ) {
                return;
            }
            isCountingDown = true;
            playerInfoUI.ShowCountDown();
            _timeLeft = _moveTime;
            playerInfoUI.SetCountDownPercentage(1f);
        }
    }

    public void StopMoveCountDown() {
        isCountingDown = false;
        playerInfoUI.HideCountDown();
    }

    /// <summary>
    /// The winner is the first seat with a positive score, or seat 0 if none has one.
    /// _connector.players is indexed relative to this seat: with position 2 and winner 1, (1-2+4)%4
    /// = 3, and (winnerPos-position+3)%4 is the seat before the winner.
    /// </summary>
    public override void SendScore(int[] scores, int[] cards, int[] achievementIds, float[] scoreMultiplier, float[] scoreInsurance, int pointsMultiplier, bool didNotDingDai) {
        int winnerPos=0;
        for (int i=0; i<4; i++) {
            if (scores[i] > 0) {
                winnerPos = i;
                break;
            }
        }
        
        if (winnerPos != position) {
            playerInfoUI.ShowOtherPlayerWin(_connector.players[(winnerPos-position+4)%4], cards, scores[ winnerPos ], scores[ position ], achievementIds, scoreMultiplier[ winnerPos ] ,scoreInsurance[ position ], didNotDingDai, _connector.players[(winnerPos-position+3)%4]);
            
            // A loss adds this seat's score scaled by its insurance factor, truncated toward zero,
            // and resets the streak.
            score += (int)(scores[position]* scoreInsurance[position]) ;
            
            streak = 0;
        } else {
            
            AchievementManager.Instance().earnedAchievements( achievementIds );

            // Gold is the winning score divided by ten, rounded up: 25 gives 3, and 30 also gives
            // 3.
            int numGoldEarned = (scores[winnerPos] + 9) / 10 ;


            bool showPopUp = true;
            if (_connector.getServerType() == ServerConnector.ServerType.Remote) {
                showPopUp = false;
            }
            Big2PhotonClient.Instance().AddPoints( AchievementManager.Instance().totalPointsForAchievements(achievementIds) + numGoldEarned, showPopUp, pointsMultiplier );

            // The local player is entry 0 of players.
            playerInfoUI.ShowPlayerWin(_connector.players[0], cards, scores[ winnerPos ], numGoldEarned, achievementIds, scoreMultiplier[ winnerPos ], pointsMultiplier);
            
            score += (int)(scores[position] * scoreMultiplier[position]);
            
            streak ++;
        }

        StartNextCountDown();

        played ++;
        playerInfoUI.SetScoreAndRounds(score, played, streak);
    }
    
    public void ShowToast( string title, string message ) {
        ((UserPlayerUI) playerInfoUI).ShowToast(title, message);
    }

    private void  PlaySound() {
    }
    
    public void ToggleSort() {
        ((UserPlayerUI) playerInfoUI).ToggleSort();
    }
    
    /// <summary>
    /// Locks each card exactly when it is selected, then re-sorts the hand.
    /// </summary>
    public void UpdateLocks() {
        for (int i=0; i<myCards.Count; i++) {
            myCards[i].SetLock( myCards[i].selected);
        }
        ((UserPlayerUI) playerInfoUI).SortCards();      
    }
	
    /// <summary>
    /// Also requires that the game isn't over.
    /// </summary>
    public virtual bool IsMyTurn() {
        return (next == position) && !_connector.gameOver;
    }
    
    public bool AttemptedMove() {
        return !(attemptedMove == null);
    }
    
	/// <summary>
	/// Resets both allowances from the connector, then item ids 0, 1 and 2 add 3, 5 and 10 seconds
	/// to each, with duplicates stacking. For example, ids [0, 2] on a 15-second move time give 28
	/// seconds.
	/// </summary>
	public override void UsingPregameItem(int[] itemIDs) {
		_moveTime = _connector.oneMoveTime;
		_firstMoveTime = _connector.firstMoveTime;



        if( itemIDs != null ){

            for (int i = 0; i < itemIDs.Length; i++) {
                //Extra Time Is item id 0;
                if(itemIDs[i] == 0) {
					_moveTime += 3f;
                    _firstMoveTime += 3f;
                }
                //Extra Time Is item id 1;
                if(itemIDs[i] == 1) {
					_moveTime += 5f;
                    _firstMoveTime += 5f;
                }
                //Extra Time Is item id 2;
                if(itemIDs[i] == 2) {
					_moveTime += 10f;
                    _firstMoveTime += 10f;
                }
            }

        }

        // The UI is notified only when playerInfoUI is set.
        if ( playerInfoUI ) {
            playerInfoUI.UsingPregameItems(itemIDs);
        }
    }
}
