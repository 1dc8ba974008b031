/*
 * Plays one seat of a four-player card game as a computer opponent, using the card rules in
 * Big2Rules. When a hand is dealt or restored, AnalyzeHand lists every legal single, pair, three
 * of a kind and five-card combination in the bot's cards, and findRubbish marks low singles and
 * pairs that belong to no larger combination. GotMove keeps the hand, those move lists, the set of
 * unseen cards and the move to beat in step as each player acts. When the bot must act,
 * StartSendingMove sets StartRun, Update starts the SendMove coroutine, and SendMove builds
 * candidate moves and scores each with random playouts in expectedScoreForMove. SendMove then sets
 * Done, and on the next frame Update calls OnFinished, which sends the chosen cards through
 * _connector and returns the bot to Idle.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class BotGamePlayerCoroutine : GamePlayer
{
    /// <summary>
    /// Normal cycle: StartSendingMove sets StartRun, SendMove sets Running and later Done, and
    /// Update sets Idle again after sending the move.
    /// </summary>
    public enum BotState : byte
    {
        Idle,
        StartRun,
        Running,
        Done
    }

    /// <summary>
    /// Moves found in the current hand by number of cards, filled by AnalyzeHand and thinned by
    /// GotMove as cards are played; order follows the ascending hand.
    /// </summary>
    private List<Move> _my5Moves;
    private List<Move> _my3Moves;
    private List<Move> _my2Moves;
    private List<Move> _my1Moves;

    /// <summary>
    /// Subsets of _my1Moves and _my2Moves that findRubbish marked as weak leftovers; SendMove uses
    /// them to decide when to stop offering more candidates.
    /// </summary>
    private List<Move> _rubbish1Moves;
    private List<Move> _rubbish2Moves;

    /// <summary>
    /// Full time given for the current decision; only the countdown bar uses it, as the divisor of
    /// _timeLeft.
    /// </summary>
    private float _moveTime = 15f;

    /// <summary>
    /// Cards neither in this bot's hand nor seen played by another seat. At a deal it holds 52 - 13
    /// = 39 values, and the playouts deal these at random to the other three seats.
    /// </summary>
    private List<int> _allCardsLeft;

    /// <summary>
    /// Set by SendMove before it reports Done and read by OnFinished; an empty array means pass.
    /// </summary>
    private int[] _mySelectedMove;
    private float _timeLeft;

    private AllSettingsScript _allSettingsScript;

    /// <summary>
    /// Number of playout rounds per decision: the bot level plus one, so level 0 gives one round
    /// and level 2 gives three.
    /// </summary>
    private int _botRound;

    // One generator for all simulations: generators made one after another can share a time seed.
    private System.Random _random = new System.Random();

    private BotState _state;
    /// <summary>
    /// Reads and writes go through m_Handle, which Awake creates, so this property must not be used
    /// before Awake has run; lock throws on a null object.
    /// </summary>
    public BotState CurrentState
    {
        get
        {
            BotState result;
            lock (m_Handle)
            {
                result = _state;
            }
            return result;
        }
        set
        {
            lock (m_Handle)
            {
                _state = value;
            }
        }
    }

    private object m_Handle;

    /// <summary>
    /// Creates every collection before Start or any server callback runs; cardsLeft holds one count
    /// per seat, four seats in all.
    /// </summary>
    void Awake()
    {
        _state = BotState.Idle;
        _allCardsLeft = new List<int>();
        m_Handle = new object();
        cardsLeft = new int[4];
        _my5Moves = new List<Move>();
        _my3Moves = new List<Move>();
        _my2Moves = new List<Move>();
        _my1Moves = new List<Move>();
        _rubbish1Moves = new List<Move>();
        _rubbish2Moves = new List<Move>();
    }

    // Use this for initialization
    void Start()
    {
        if (playerInfoUI)
        {
            playerInfoUI.SetPlayerInfo(this);
        }

        // Bot level changes reach this bot only when the settings bar object is found by this
        // name; without it, the level read from preferences at start stays in use.
        GameObject obj = GameObject.Find("1TopBar");
        if (obj)
        {
            _allSettingsScript = obj.GetComponent<AllSettingsScript>();
            _allSettingsScript.BotLevelChanged += new BotLevelHandler(ChangeBotLevel);
        }

        ChangeBotLevel(PreferenceHelper.GetBotLevel());
    }

    void OnDestroy()
    {
        if (_allSettingsScript)
        {
            // A new delegate to the same method and target compares equal, so this removes the
            // handler added in Start.
            _allSettingsScript.BotLevelChanged -= new BotLevelHandler(ChangeBotLevel);
        }
    }

    void ChangeBotLevel(int lvl)
    {
        _botRound = lvl+1;
    }

    //called when cards are dealt
    public override void DealtHand(int[] cards)
    {
        // The hand is taken to be 13 cards; it is sorted so that myCards is ascending, and the
        // checks at the start of a game rely on myCards[0] being the lowest card.
        int[] sortedCards = new int[13];
        _allCardsLeft.Clear();
        for (int i = 0; i < 4; i++)
        {
            cardsLeft[i] = 13;
        }
        // Rebuilds the unseen set for a new deal: all 52 values, then minus this bot's own cards.
        for (int i = 0; i < 52; i++)
        {
            _allCardsLeft.Add(i);
        }

        for (int i = 0; i < cards.Length; i++)
        {
            sortedCards[i] = cards[i];
            _allCardsLeft.Remove(cards[i]);
        }
        
        justPlayed = new CardObject[0];

        //sort my cards
        myCards = new List<CardObject>(13);
        System.Array.Sort(sortedCards);
        for (int i = 0; i < sortedCards.Length; i++)
        {
            myCards.Add(new CardObject(sortedCards[i]));
        }

        AnalyzeHand();

        //check if it is my turn
        bool myTurn = false;
        // With no earlier winner, the holder of card 0 leads. Otherwise the last winner leads, and
        // moveToBeat is cleared only when that is this bot.
        if (lastWinner == -1)
        {
            if (myCards[0].cardValue == 0)
            {
                next = position;
                myTurn = true;
            }
        }
        else
        {
            next = lastWinner;
            if (next == position)
                myTurn = true;
            else
                myTurn = false;
        }
        // Stays true until the first GotMove; SendMove uses it with lastWinner == -1 to force a
        // move containing card 0.
        firstMove = true;
        if (myTurn)
        {
            moveToBeat = null;
        }

        UpdateCardsLeft();

        if (playerInfoUI)
            playerInfoUI.SetPlayedCards(null);

        //do nothing if it is not my turn
    }

    /// <summary>
    /// A positive result is scaled by this seat's scoreMultiplier and any other result by its
    /// scoreInsurance, and the cast truncates toward zero: 10 * 1.5 adds 15 and raises the streak,
    /// while -7 * 0.5 = -3.5 adds -3 and resets the streak.
    /// </summary>
    public override void SendScore(int[] scores, int[] cards, int[] achievementIds, float[] scoreMultiplier, float[] scoreInsurance, int pointMultiplier, bool didNotDingDai)
    {
        if (scores[position] > 0)
        {
            //if I won
            score += (int)(scores[position]*scoreMultiplier[position]);
            streak++;
        }
        else
        {
            score += (int)(scores[position]*scoreInsurance[position]);
            streak = 0;
        }
        played++;

        if (playerInfoUI)
            playerInfoUI.SetScoreAndRounds(score, played, streak);

    }

    /// <summary>
    /// Restores a game in progress. The unseen set is rebuilt from the supplied list minus this
    /// bot's cards, and thinking starts at once only if the game is mid-play and the next turn is
    /// this seat, with the first-move or the per-move time allowance.
    /// </summary>
    public void setCurrentGameState(int position, int next, int[] cardsLeft, int[] moveToBeat, int consecutivePass, int[] cards, int lastWinner, bool midGame, int[] allCardsLeft, int[] tablecard)
    {
        base.setCurrentGameState(position, next, cardsLeft, moveToBeat, consecutivePass, cards, lastWinner, tablecard);
        // Runs after the base call so that the move lists match whatever hand that call leaves in
        // myCards.
        AnalyzeHand();

        _allCardsLeft.Clear();
        for (int i = 0; i < allCardsLeft.Length; i++)
        {
            _allCardsLeft.Add(allCardsLeft[i]);
        }
        for (int i = 0; i < cards.Length; i++)
        {
            _allCardsLeft.Remove(cards[i]);
        }

        UpdateCardsLeft();

        if (midGame && next == position)
        {
            if (playerInfoUI)
            {
                playerInfoUI.SetPlayedCards(null);
            }
            
            //it is my turn
            if (firstMove)
                StartSendingMove(_connector.firstMoveTime);
            else
                StartSendingMove(_connector.oneMoveTime);
        }
        else
        {
            if (playerInfoUI)
            {
                playerInfoUI.SetPlayedCards(tablecard);
            }
        }
    }

    //utility to analyze hand
    private void AnalyzeHand()
    {
        // Enumerates each combination of 1, 2, 3 and 5 cards once, by nested loops over strictly
        // increasing indices. tempList works as a stack: each level pushes its card and pops it
        // after its inner loop. With 13 cards this checks 13 singles, 78 pairs, 286 triples and
        // 1287 five-card groups. Four-card groups are built on the way to five but never scored. A
        // rule check returning -1 means the group is not a valid play.
        _my5Moves.Clear();
        _my3Moves.Clear();
        _my2Moves.Clear();
        _my1Moves.Clear();

        int retVal = -1;
        List<int> tempList = new List<int>();
        
        for (int card1Select = 0; card1Select < myCards.Count; card1Select++)
        {
            tempList.Add(myCards[card1Select].cardValue);
            // A single's score is simply its card value, so comparing singles is comparing card
            // numbers.
            Move myMove = new Move(tempList, myCards[card1Select].cardValue);
            _my1Moves.Add(myMove);

            for (int card2Select = card1Select + 1; card2Select < myCards.Count; card2Select++)
            {
                tempList.Add(myCards[card2Select].cardValue);
                retVal = Big2Rules.isPair(tempList.ToArray());
                if (retVal > -1)
                {
                    _my2Moves.Add(new Move(tempList, retVal));
                }

                for (int card3Select = card2Select + 1; card3Select < myCards.Count; card3Select++)
                {
                    tempList.Add(myCards[card3Select].cardValue);
                    retVal = Big2Rules.isThreeOfAKind(tempList.ToArray());
                    if (retVal > -1)
                    {
                        _my3Moves.Add(new Move(tempList, retVal));
                    }

                    for (int card4Select = card3Select + 1; card4Select < myCards.Count; card4Select++)
                    {
                        tempList.Add(myCards[card4Select].cardValue);
                        for (int card5Select = card4Select + 1; card5Select < myCards.Count; card5Select++)
                        {
                            tempList.Add(myCards[card5Select].cardValue);
                            //go thru all possible 5 card combinations
                            retVal = Big2Rules.scoreForFiveCards(tempList.ToArray());
                            if (retVal > -1)
                            {
                                //good hand
                                _my5Moves.Add(new Move(tempList, retVal));
                            }

                            tempList.RemoveAt(tempList.Count - 1);
                        }
                        tempList.RemoveAt(tempList.Count - 1);
                    }
                    tempList.RemoveAt(tempList.Count - 1);
                }
                tempList.RemoveAt(tempList.Count - 1);
            }
            tempList.RemoveAt(tempList.Count - 1);
        }
        // The rubbish marks depend on the pair, triple and five-card lists, so they are recomputed
        // after those lists change.
        findRubbish();
    }

    /// <summary>
    /// A single below 44 is rubbish when no pair and no five-card move contains it. A pair whose
    /// first card is below 40 is rubbish when no triple contains its first card and no five-card
    /// move outside the 301–400 score band contains either card. A move that already carries the
    /// mark is not rechecked; between calls to AnalyzeHand, GotMove only removes moves, so no card
    /// can gain a new partner.
    /// </summary>
    private void findRubbish()
    {
        _rubbish1Moves.Clear();
        foreach (Move move in _my1Moves)
        {
            // Singles above 43 are never rubbish and are excluded from _rubbish1Moves.
            if (move._cards[0] > 43)
            {
                move._rubbish = false;
                continue;
            }
            if (!move._rubbish)
            {
                move._rubbish = true;
                foreach (Move pairMove in _my2Moves)
                {
                    if (pairMove.containsCard(move._cards[0]))
                    {
                        move._rubbish = false;
                        break;
                    }
                }

                if (move._rubbish)
                {
                    foreach (Move fiveMove in _my5Moves)
                    {
                        if (fiveMove.containsCard(move._cards[0]))
                        {
                            move._rubbish = false;
                            break;
                        }
                    }
                }
            }

            if (move._rubbish)
            {
                _rubbish1Moves.Add(move);
            }
        }

        _rubbish2Moves.Clear();
        foreach (Move move in _my2Moves)
        {
            // Pairs whose first card is above 39 are never rubbish; they skip the check, so their
            // _rubbishPairForFullHouse flag is left as it was.
            if (move._cards[0] > 39)
            {
                move._rubbish = false;
                continue;
            }
            if (!move._rubbish)
            {
                move._rubbish = true;
                // This flag ends up true exactly when no three of a kind contains the pair's first
                // card, even if a five-card move later clears _rubbish. The full-house filter in
                // SendMove reads it.
                move._rubbishPairForFullHouse = true;
                foreach (Move threeMove in _my3Moves)
                {
                    if (threeMove.containsCard(move._cards[0]))
                    {
                        move._rubbish = false;
                        move._rubbishPairForFullHouse = false;
                        break;
                    }
                }

                if (move._rubbish)
                {
                    foreach (Move fiveMove in _my5Moves)
                    {
                        if (fiveMove.containsCard(move._cards[0])||fiveMove.containsCard(move._cards[1]))
                        {
                            // A five-card move in this score band is what the code treats as a
                            // full house, and it does not stop the pair from counting as rubbish.
                            if (fiveMove._score > 300 && fiveMove._score < 401)
                                move._rubbishPairForFullHouse = true;
                            else
                            {
                                move._rubbish = false;
                                break;
                            }
                        }
                    }
                }
            }

            if (move._rubbish)
            {
                _rubbish2Moves.Add(move);
            }
        }
    }




    //finds the best hand left in the selected cards
    private IEnumerator SendMove()
    {
        CurrentState = BotState.Running;


        // A search is valid only on this seat's turn; otherwise the state goes back to Idle and
        // nothing is sent.
        if (next != position)
        {
            Debug.LogError("Send move next = " + next + " position = " + position);
            CurrentState = BotState.Idle;
            yield break;
        }

        List<Move> my1Avail = new List<Move>();
        List<Move> my2Avail = new List<Move>();
        List<Move> my3Avail = new List<Move>();
        List<Move> my5Avail = new List<Move>();
        List<Move> available = new List<Move>();
        // A move with no cards and score -1 stands for passing; it is offered only where okToPass
        // is set.
        Move pass = new Move(new List<int>(), -1);
        bool okToPass = false;
        bool foundRubbish = false;

        // At the very start of a game the move must contain card 0, so only the first move of each
        // size that holds it is offered, at most one per size.
        if (firstMove && lastWinner == -1)
        {
            foreach (Move move in _my1Moves)
            {
                if (move.containsCard(0))
                {
                    available.Add(move);
                    my1Avail.Add(move);
                    break;
                }
            }
            foreach (Move move in _my2Moves)
            {
                if (move.containsCard(0))
                {
                    available.Add(move);
                    my2Avail.Add(move);
                    break;
                }
            }
            foreach (Move move in _my3Moves)
            {
                if (move.containsCard(0))
                {
                    available.Add(move);
                    my3Avail.Add(move);
                    break;
                }
            }
            foreach (Move move in _my5Moves)
            {
                if (move.containsCard(0))
                {
                    available.Add(move);
                    my5Avail.Add(move);
                    break;
                }
            }
        }
        else if (consecutivePass == 3 || moveToBeat == null || moveToBeat.Length == 0)
        {
            //free play
            if (cardsLeft[(position + 1) % 4] == 1)
            {
                Move move = _my1Moves[_my1Moves.Count - 1];
                available.Add(move);
                my1Avail.Add(move);
            }
            else
            {
                // Singles are added from the lowest up. When more than one rubbish single exists,
                // adding stops at the first rubbish single. For example, with rubbish singles 3
                // and 9, only singles up to 3 are offered; with a single rubbish card, all singles
                // are offered.
                foundRubbish = false;
                foreach (Move move in _my1Moves)
                {
                    if (move._rubbish)
                        foundRubbish = true;
                    available.Add(move);
                    my1Avail.Add(move);
                    if (foundRubbish && _rubbish1Moves.Count > 1)
                        break;
                }
            }


            foundRubbish = false;
            // Pairs are added from the lowest up to and including the first rubbish pair.
            foreach (Move move in _my2Moves)
            {
                if (myCards.Count == 2)
                {
                    // Holding exactly two cards, any pair empties the hand, so earlier candidates
                    // are dropped and that pair is chosen directly.
                    available.Clear();
                }
                if (move._rubbish)
                    foundRubbish = true;
                available.Add(move);
                my2Avail.Add(move);
                if (foundRubbish)
                    break;
            }
            foreach (Move move in _my3Moves)
            {
                if (myCards.Count == 3)
                {
                    available.Clear();
                }
                available.Add(move);
                my3Avail.Add(move);
            }
            foreach (Move move in _my5Moves)
            {
                if (myCards.Count == 5)
                {
                    available.Clear();
                }
                available.Add(move);
                my5Avail.Add(move);
            }
        }
        else
        {
            // Following a move: only moves of the same size with a higher score are offered.
            // Whether passing is also offered depends on the checks after each case.
            bool anyFound = false;
            bool addedSingle= false;
            int scoreToBeat = -1;
            switch (moveToBeat.Length)
            {
                case 1:
                    // Next seat holding one card: the only options are the highest single if it
                    // beats the card, otherwise a pass.
                    if (cardsLeft[(position + 1) % 4] == 1)
                    {
                        Move move = _my1Moves[_my1Moves.Count - 1];
                        if (move._score > moveToBeat[0])
                        {
                            available.Add(move);
                            my1Avail.Add(move);
                        }
                        else
                        {
                            available.Add(pass);
                            okToPass = true;
                        }
                    }
                    else
                    {
                        foreach (Move move in _my1Moves)
                        {
                            if (move._score > moveToBeat[0])
                            {
                                if (move._rubbish)
                                    foundRubbish = true;
                                if (myCards.Count == 1)
                                    addedSingle = true;
                                available.Add(move);
                                my1Avail.Add(move);
                                if (foundRubbish && _rubbish1Moves.Count > 1)
                                    break;
                            }
                        }
                        // Passing is left out when a beating rubbish single was offered or when
                        // the last card in hand beats the move.
                        if (!addedSingle && !foundRubbish)
                        {
                            available.Add(pass);
                            okToPass = true;
                        }
                    }
                    break;
                case 2:
                    // Only the first beating rubbish pair is kept: later rubbish pairs are
                    // skipped, and with more than one rubbish pair the loop stops after it.
                    scoreToBeat = Big2Rules.isPair(moveToBeat);
                    foreach (Move move in _my2Moves)
                    {
                        if (move._score > scoreToBeat)
                        {
                            if (move._rubbish)
                            {
                                if (foundRubbish)
                                {
                                    continue;
                                }
                                foundRubbish = true;
                            }
                            if (myCards.Count == 2)
                            {
                                available.Clear();
                                addedSingle = true;
                            }
                            available.Add(move);
                            my2Avail.Add(move);
                            anyFound = true;
                            if (foundRubbish && _rubbish2Moves.Count > 1)
                                break;
                        }
                    }
                    // With two passes already made, another pass would clear the trick and let the
                    // next seat lead freely. So if that seat holds one card and some pair beats
                    // the move, the bot may not pass. A rubbish pair offered or a hand emptied by
                    // the pair also rules out passing.
                    if (!addedSingle && !(cardsLeft[(position + 1) % 4] == 1 && anyFound && consecutivePass == 2) && !foundRubbish)
                    {
                        available.Add(pass);
                        okToPass = true;
                    }
                    break;
                case 3:
                    scoreToBeat = Big2Rules.isThreeOfAKind(moveToBeat);
                    foreach (Move move in _my3Moves)
                    {
                        if (move._score > scoreToBeat)
                        {
                            if (myCards.Count == 3)
                            {
                                available.Clear();
                                addedSingle = true;
                            }
                            available.Add(move);
                            my3Avail.Add(move);
                            anyFound = true;
                        }
                    }
                    if (!addedSingle && !(cardsLeft[(position + 1) % 4] == 1 && anyFound && consecutivePass == 2))
                    {
                        available.Add(pass);
                        okToPass = true;
                    }
                    break;
                case 5:
                    scoreToBeat = Big2Rules.scoreForFiveCards(moveToBeat);
                    foreach (Move move in _my5Moves)
                    {
                        // An equal five-card score is accepted only when the rule check allows the
                        // play, which settles ties beyond the score.
                        if (move._score > scoreToBeat || (move._score == scoreToBeat && Big2Rules.canPlay(move._cards, moveToBeat) == Big2Rules.Big2ErrorCode.NoError))
                        {
                            if (myCards.Count == 5)
                            {
                                available.Clear();
                                addedSingle = true;
                            }
                            available.Add(move);
                            my5Avail.Add(move);
                            anyFound = true;
                        }
                    }
                    if (!addedSingle && !(cardsLeft[(position + 1) % 4] == 1 && anyFound && consecutivePass == 2))
                    {
                        available.Add(pass);
                        okToPass = true;
                    }
                    break;
                // Any other length, such as four cards, is not a valid move to beat; the search
                // stops with an exception.
                default:
                    Debug.Log("S12353 wrong number of cards for bot");
                    throw new System.Exception("S12353 wrong number of cards for bot");

            }
        }

		
        //judge fullhouse with 3moves, only if it is a 5 card run
        List<Move> leftover = new List<Move>();
        // Full-house candidates (score 301–400) are grouped by score. Within each score, if one of
        // them has a rank matching a pair flagged _rubbishPairForFullHouse, only that one is kept;
        // if none matches, all with that score are kept. For example, two full houses scoring 350
        // where one uses a flagged pair rank leave only that one.
        List<Move> fullhouses = new List<Move>();
        List<int> fhscores = new List<int>();
        foreach (Move move in my5Avail)
        {
            if (move._score > 300 && move._score < 401)
            {
                fullhouses.Add(move);
                if (!fhscores.Contains(move._score))
                {
                    fhscores.Add(move._score);
                }
            }
        }
        for (int i = 0; i < fhscores.Count; i++)
        {
            bool isInFh = false;
            foreach (Move move in fullhouses)
            {
                if (fhscores[i] == move._score)
                {
                    int threeRank = Big2Rules.pairRankForFullHouse(move._cards);
                    foreach (Move move2 in _my2Moves)
                    {
                        if (Big2Rules.getRank(move2._cards[0]) == threeRank && move2._rubbishPairForFullHouse)
                        {
                            isInFh = true;
                            leftover.Add(move);
                            break;
                        }
                    }
                }
                if (isInFh)
                    break;
            }
            if (!isInFh)
            {
                foreach (Move move in fullhouses)
                {
                    if (fhscores[i] == move._score)
                        leftover.Add(move);
                }
            }
        }

        // Kept full houses are put back at the end of the lists, so my5Avail[0] in the reduced
        // search is never a full house unless all five-card candidates are.
        foreach (Move move in fullhouses)
        {
            my5Avail.Remove(move);
            available.Remove(move);
        }
        foreach (Move move in leftover)
        {
            my5Avail.Add(move);
            available.Add(move);
        }


        //go thru simulations
        double maxScore = -100;
        int maxIndex = -1;
        DateTime start = DateTime.Now;
        // A single candidate is chosen without any playouts.
        if (available.Count == 1)
        {
            maxIndex = 0;
            _mySelectedMove = available[0]._cards;
        }
        else if (available.Count > 8 && _allCardsLeft.Count > 25)
        {
            //reduce to 5 choices max
            List<Move> suggestions = new List<Move>();
            if (okToPass)
            {
                suggestions.Add(pass);
            }
            if (my1Avail.Count > 0)
            {
                suggestions.Add(my1Avail[0]);
            }
            if (my2Avail.Count > 0)
            {
                suggestions.Add(my2Avail[0]);
            }
            if (my3Avail.Count > 0)
            {
                suggestions.Add(my3Avail[0]);
            }
            if (my5Avail.Count > 0)
            {
                suggestions.Add(my5Avail[0]);
            }
            double[] scoreArr = new double[suggestions.Count];
            for (int i = 0; i < suggestions.Count; i++)
            {
                scoreArr[i] = 200;
            }

            bool foundWinning = false;

            // Each round adds one random playout per candidate, and the search stops after
            // _botRound rounds or 4 seconds. A candidate that uses every remaining card wins
            // outright and is taken at once. yield null lets each round run on its own frame.
            for (int repeat = 0; repeat < _botRound; repeat++)
            {
                if ((DateTime.Now - start).TotalSeconds >= 4)
                    break;
                for (int i = 0; i < suggestions.Count; i++)
                {
                    if (suggestions[i]._cards.Length == myCards.Count)
                    {
                        maxIndex = i;
                        foundWinning = true;
                        break;
                    }
                    double retValue = expectedScoreForMove(suggestions[i]._cards);
                    scoreArr[i] += retValue;
                }
                yield return null;
                if (foundWinning)
                    break;
            }
            if (!foundWinning)
            {
                // Picks the highest total; with the strict comparison, a tie goes to the earlier
                // candidate.
                maxScore = -100 * _botRound;
                for (int i = 0; i < suggestions.Count; i++)
                {
                    if (scoreArr[i] > maxScore)
                    {
                        maxScore = scoreArr[i];
                        maxIndex = i;
                    }
                }
            }
            _mySelectedMove = suggestions[maxIndex]._cards;
        }
        else
        {
            double[] scoreArr = new double[available.Count];
            for (int i = 0; i < available.Count; i++)
            {
                scoreArr[i] = 0;
            }

            bool foundWinning = false;

            for (int repeat = 0; repeat < _botRound; repeat++)
            {
                // This branch also stops when the state was changed from Running, for example by
                // AbortSendingMove.
                if ((DateTime.Now - start).TotalSeconds >= 4 || (CurrentState != BotState.Running))
                    break;
                for (int i = 0; i < available.Count; i++)
                {
                    if (available[i]._cards.Length == myCards.Count)
                    {
                        maxIndex = i;
                        foundWinning = true;
                        break;
                    }
                    double retValue = expectedScoreForMove(available[i]._cards);
                    scoreArr[i] += retValue;
                }
                if (foundWinning)
                    break;
                yield return null;
            }
            if (!foundWinning)
            {
                maxScore = -100 * _botRound;
                for (int i = 0; i < available.Count; i++)
                {
                    if (scoreArr[i] > maxScore)
                    {
                        maxScore = scoreArr[i];
                        maxIndex = i;
                    }
                }
            }
            _mySelectedMove = available[maxIndex]._cards;
        }
        // When the search took under a second, a 0.3-second pause comes before Done, so the move
        // is not sent at once.
        if ((DateTime.Now - start).TotalSeconds < 1)
        {
            yield return new WaitForSeconds(0.3f);
        }
        CurrentState = BotState.Done;
    }

    /// <summary>
    /// Runs one random playout and returns a score that is higher when this bot does better. Seat 0
    /// is this bot after playing testmove, and seats 1 to 3 follow in turn order. SendMove never
    /// passes a move that empties the hand, so seat 0 still holds cards at the start.
    /// </summary>
    private double expectedScoreForMove(int[] testmove)
    {
        List<List<int>> generatedHands = new List<List<int>>();

        //first hand is my hand
        //self
        List<int> myHand = new List<int>();
        foreach (CardObject card in myCards)
        {
            myHand.Add(card.cardValue);
        }
        //take out the move
        foreach (int card in testmove)
        {
            myHand.Remove(card);
        }
        generatedHands.Add(myHand);

        //cards left in allCardsLeft, dividis accordingly to how many are left in the other's hand
        //shuffle cards
        List<int> mixedCardsLeft = new List<int>();
        foreach (int i in _allCardsLeft)
        {
            mixedCardsLeft.Add(i);
        }
        System.Random random = _random;
        // Fisher–Yates shuffle: position i swaps with a random index in [i, n), which makes every
        // order of the unseen cards equally likely.
        for (int i = 0; i < mixedCardsLeft.Count; i++)
        {
            int n = mixedCardsLeft.Count - i;
            int k = (random.Next(n) + i);
            int value = mixedCardsLeft[i];
            mixedCardsLeft[i] = mixedCardsLeft[k];
            mixedCardsLeft[k] = value;
        }

        //go thru other 3 players (with last move in place)
        for (int i = 1; i < 4; i++)
        {
            myHand = new List<int>();
            // Each opponent gets as many cards from the end of the shuffled list as it really
            // holds. This needs the unseen set to have at least the sum of their counts.
            for (int j = 0; j < cardsLeft[(position + i) % 4]; j++)
            {
                myHand.Add(mixedCardsLeft[mixedCardsLeft.Count - 1]);
                mixedCardsLeft.RemoveAt(mixedCardsLeft.Count - 1);
            }
            generatedHands.Add(myHand);
        }

        //create 4 miniGamePlayer
        List<MiniGamePlayer> miniPlayerList = new List<MiniGamePlayer>();
        for (int i = 0; i < 4; i++)
        {
            MiniGamePlayer miniPlayer = new MiniGamePlayer(generatedHands[i]);
            miniPlayerList.Add(miniPlayer);
        }

        //loop thru each player
        bool finished = false;
        // Seat 0 has just played testmove, so play continues with seat 1.
        int currentPlayer = 1;//also test next player
        int currentConsecutivePass = consecutivePass;
        List<int> currentMoveToBeat = new List<int>();
        // A pass keeps the current move to beat and counts one more pass; at the third pass the
        // trick is cleared, just as GotMove does for real passes.
        if (testmove.Length == 0)
        {
            currentMoveToBeat.Clear();
            if (moveToBeat != null)
            {
                for (int i = 0; i < moveToBeat.Length; i++)
                {
                    currentMoveToBeat.Add(moveToBeat[i]);
                }
            }
            currentConsecutivePass++;
            if (currentConsecutivePass == 3)
            {
                currentConsecutivePass = 0;
                currentMoveToBeat.Clear();
            }
        }
        else
        {
            currentMoveToBeat.Clear();
            foreach (int i in testmove)
            {
                currentMoveToBeat.Add(i);
            }
            currentConsecutivePass = 0;
        }
        int roundPassed = 0;
        while (!finished)
        {
            // Each simulated player is told whether the seat after it holds one card, which
            // changes how getMove chooses.
            int[] thinkedMove = miniPlayerList[(currentPlayer + 1) % 4].getCardsLeft() == 1
                ? miniPlayerList[currentPlayer].getMove(currentMoveToBeat, true, currentConsecutivePass)
                : miniPlayerList[currentPlayer].getMove(currentMoveToBeat, false, currentConsecutivePass);
            if (thinkedMove.Length == 0)
            {
                currentConsecutivePass++;

                if (currentConsecutivePass == 3)
                {
                    currentMoveToBeat.Clear();
                    currentConsecutivePass = 0;
                }
            }
            else if (miniPlayerList[currentPlayer].getCardsLeft() == 0)
            {
                finished = true;
            }
            else
            {
                currentMoveToBeat.Clear();
                foreach (int i in thinkedMove)
                {
                    currentMoveToBeat.Add(i);
                }
                currentConsecutivePass = 0;
            }
            currentPlayer = (currentPlayer + 1) % 4;
            // roundPassed counts each time play wraps back to seat 0, so a longer game scores
            // lower.
            if (currentPlayer == 0)
                roundPassed++;
        }
        

        //after it ends, return score
        double returnScore = 52;
        MiniGamePlayer miniPlayer0 = miniPlayerList[0];
        if (miniPlayer0.getCardsLeft() == 0)
        {
            for (int i = 1; i < 4; i++)
            {
                returnScore += Big2Rules.scoreForCardsLeft(miniPlayerList[i].getCardsLeft());
            }
        }
        else
        {
            returnScore -= Big2Rules.scoreForCardsLeft(miniPlayer0.getCardsLeft());
        }

        //compare returnScore with time passed
        for (int i = 0; i < roundPassed; i++)
        {
            returnScore *= 0.95;
        }

        return returnScore;
    }

    

    //called by server to get a list of people at table
    public override void GotTable(string tablename, int position)
    {
    }

    //if another player used a move, this gets called
    public override void GotMove(int pos, int remaining, int[] cards, int[] achievementIds, int pointMultiplier)
    {
        // Any move, including a pass, ends the opening turn, so the card-0 rule no longer applies.
        firstMove = false;
        cardsLeft[pos] = remaining;
        // For this bot's own move, each played card leaves the hand, and every move containing it
        // is dropped from the lists. Matches are gathered first and removed afterwards, because a
        // list cannot change while foreach walks it. For singles, the loop breaks right after the
        // removal.
        if (pos == this.position)
        {
            foreach (int card in cards)
            {
                myCards.Remove(new CardObject(card));

                //remove from _my5Moves, _my3Moves, _my2Moves, _myMoves
                foreach (Move move in _my1Moves)
                {
                    if (move.containsCard(card))
                    {
                        _my1Moves.Remove(move);
                        break;
                    }
                }
                List<Move> tempList = new List<Move>();
                foreach (Move move in _my2Moves)
                {
                    if (move.containsCard(card))
                    {
                        tempList.Add(move);
                    }
                }
                foreach (Move move in tempList)
                {
                    _my2Moves.Remove(move);
                }
                tempList.Clear();
                foreach (Move move in _my3Moves)
                {
                    if (move.containsCard(card))
                    {
                        tempList.Add(move);
                    }
                }
                foreach (Move move in tempList)
                {
                    _my3Moves.Remove(move);
                }
                tempList.Clear();
                foreach (Move move in _my5Moves)
                {
                    if (move.containsCard(card))
                    {
                        tempList.Add(move);
                    }
                }
                foreach (Move move in tempList)
                {
                    _my5Moves.Remove(move);
                }
                tempList.Clear();
            }
            // Removing cards can leave singles or pairs without partners, so the rubbish marks are
            // recomputed.
            findRubbish();
            SetPlayedCards(cards);

            UpdateCardsLeft();
        }
        // Cards played by other seats leave the unseen set that the playouts deal from.
        if (pos != this.position)
        {
            //update cardsLeft
            foreach (int card in cards)
            {
                _allCardsLeft.Remove(card);
            }
        }

        //if not myself, overwrite
        cardsLeft[pos] = remaining;
        int currentLength = cards.Length;
        if (currentLength == 0)
        {
            // The third pass in a row clears the move to beat, giving the next player a free lead;
            // SendMove checks consecutivePass == 3 for the same case.
            consecutivePass++;
            if (consecutivePass == 3)
            {
                moveToBeat = null;
            }
        }
        else
        {
            consecutivePass = 0;
            moveToBeat = new int[cards.Length];
            for (int i = 0; i < cards.Length; i++)
            {
                moveToBeat[i] = cards[i];
            }
        }

        next = (pos + 1) % 4;
        // True when the mover sits just before this bot. For example, position 2 and pos 1 give (2
        // - 1 + 4) % 4 = 1, so this bot's shown cards are cleared before its turn.
        if (((this.position - pos + 4) % 4) == 1 && playerInfoUI)
        {
            playerInfoUI.SetPlayedCards(null);
        }

        // An emptied hand ends the game: no one is next, and the winner leads the next deal
        // through DealtHand.
        if (remaining == 0)
        {
            next = -1;
            lastWinner = pos;
            moveToBeat = null;
            UpdateCardsLeft();
            return;
        }
    }

    //if there is an error with your move
    public override void RejectedMove(bool shouldResend, string reason)
    {
        // Only logs the reason; shouldResend is not read and no new search starts.
        Debug.Log("TODO : Bot Rejected Move " + reason);
    }

    //utility function
    public void StartSendingMove(float timeAllowed)
    {
        // Resets the countdown shown to players; the search itself is capped by its own
        // four-second check, not by this time.
        _moveTime = timeAllowed;
        _timeLeft = _moveTime;

        if (playerInfoUI)
        {
            playerInfoUI.ShowCountDown();
            playerInfoUI.SetCountDownPercentage(1);
        }

        // A search still in progress is stopped before the new one is queued, so at most one
        // SendMove runs.
        if (CurrentState != BotState.Idle)
        {
            Debug.LogError("We are still in sending move and another has begun");
            AbortSendingMove();
        }

        CurrentState = BotState.StartRun;
    }

    public void AbortSendingMove()
    {
        Debug.Log("We got interrupted?? why??");
        // Stopping by name only matches coroutines started by name, as Update does with
        // StartCoroutine("SendMove").
        StopCoroutine("SendMove");
        CurrentState = BotState.Idle;
    }

    /// <summary>
    /// Polls the state once per frame. SendMove sets Running before its first yield, so a StartRun
    /// state starts only one coroutine.
    /// </summary>
    void Update()
    {
        var state = CurrentState;
        if (state == BotState.StartRun)
        {
            StartCoroutine("SendMove");
            
        }
        else if (state == BotState.Done)
        {
            OnFinished();
            CurrentState = BotState.Idle;
        }
        else if (state == BotState.Running)
        {
            _timeLeft -= Time.deltaTime;

            if (playerInfoUI)
            {
                playerInfoUI.SetCountDownPercentage(_timeLeft / _moveTime);
            }
        }
    }

    /// <summary>
    /// Runs once per Done state. It sends the move chosen by SendMove for this seat; an empty array
    /// is a pass.
    /// </summary>
    protected void OnFinished()
    {
        if (playerInfoUI)
        {
            playerInfoUI.HideCountDown();
        }

        //send my move
        _connector.sendMove(position, _mySelectedMove);
    }
}
