/*
 * Plays a computer-controlled seat in a four-player game with 52 cards valued 0 to 51, dealt
 * thirteen to a seat. Whenever a hand or game state arrives, it lists every single, pair,
 * three-of-a-kind and scored five-card set in its hand, then flags low cards with no other use as
 * rubbish. On the bot's turn, StartSendingMove starts a worker thread that runs SendMove. SendMove
 * filters the legal candidates, adding a pass where allowed, and scores each one by repeated
 * random playouts in expectedScoreForMove. The worker and Unity's Update share the outcome through
 * CurrentState under a lock, and Update sends _mySelectedMove once the state is Done. GotMove
 * keeps the move lists, unseen cards, pass count and move to beat in step with every played move.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using SmartLocalization;

public class BotGamePlayer : GamePlayer
{
	/// <summary>
	/// Cycle per turn: Idle, then Running while the worker thread computes, then Done until Update
	/// sends the move and returns to Idle.
	/// </summary>
	public enum BotState : byte
	{
		Idle = 0,
		Running = 1,
		Done = 2
	};

	/// <summary>
	/// Full time allowed for the current move; Update divides _timeLeft by it to drive the
	/// countdown bar.
	/// </summary>
	private float _moveTime = 15;
	
	/// <summary>
	/// Guards only _state, which the worker thread writes in Run and the main thread reads in
	/// Update.
	/// </summary>
	private readonly object m_Handle = new object();
	/// <summary>
	/// Candidate moves from the bot's own hand, grouped by card count; AnalyzeHand rebuilds them
	/// and GotMove prunes them as cards leave the hand.
	/// </summary>
	private List<Move> _my5Moves;
	private List<Move> _my3Moves;
	private List<Move> _my2Moves;
	private List<Move> _my1Moves;
	/// <summary>
	/// Filled by findRubbish with the singles and pairs currently flagged as rubbish; SendMove
	/// reads only their counts.
	/// </summary>
	private List<Move> _rubbish1Moves;
	private List<Move> _rubbish2Moves;
	/// <summary>
	/// Card values neither in the bot's hand nor yet seen played by another seat; each playout
	/// deals this pool at random to the opponents.
	/// </summary>
	private List<int> _allCardsLeft;
	/// <summary>
	/// Written by the worker thread in SendMove and read by OnFinished on the main thread after the
	/// state reaches Done.
	/// </summary>
	private int[] _mySelectedMove;
	private bool _myMove;
	private float _timeLeft;
	private AllSettingsScript _allSettingsScript;
	/// <summary>
	/// Number of playout passes per candidate, set to the bot level plus one, so level 0 gives a
	/// single pass.
	/// </summary>
	private int _botRound;
	BotState _state;
	Thread m_Thread;
	// One generator for all simulations: generators made one after another can share a time seed.
	private System.Random _random = new System.Random();
	/// <summary>
	/// Both accessors go through m_Handle, so the Done set on the worker thread is seen by Update
	/// on the main thread.
	/// </summary>
	public BotState CurrentState
	{
		get
		{
			BotState state;
			lock( m_Handle )
			{
				state = _state;
			}
			return state;
		}
		set
		{
			lock( m_Handle )
			{
				_state = value;
			}
		}
	}

	void Awake () {
		CurrentState = BotState.Idle;
		_allCardsLeft = new List<int> ();
		// Per-seat card counts, indexed by seat number.
		cardsLeft = new int[4];
		_my5Moves = new List<Move> ();
		_my3Moves = new List<Move> ();
		_my2Moves = new List<Move> ();
		_my1Moves = new List<Move> ();
		_rubbish1Moves = new List<Move> ();
		_rubbish2Moves = new List<Move> ();

	}

	void Start(){
		if (playerInfoUI) {
			playerInfoUI.SetPlayerInfo(this);
		}

		GameObject topbarObject = GameObject.Find ("1TopBar");
		if (topbarObject) {
			_allSettingsScript = topbarObject.GetComponent<AllSettingsScript> ();
			_allSettingsScript.BotLevelChanged += ChangeBotLevel;
		}

		// Applies the stored level, so _botRound is set even when no top bar object is found.
		ChangeBotLevel (PreferenceHelper.GetBotLevel ());
	}

	void OnDestroy(){
		if (_allSettingsScript) {
			// Unsubscribes so the settings script no longer holds a handler for this destroyed
			// bot.
			_allSettingsScript.BotLevelChanged -= ChangeBotLevel;
		}
	}

	void ChangeBotLevel(int lvl){
		_botRound = lvl + 1;
	}

	public override void DealtHand (int[] cards)
	{
		// Holds exactly 13 cards, the deal size; each dealt card also leaves the unseen pool.
		int[] aCards = new int[13];
		_allCardsLeft.Clear ();
		for (int i = 0; i < 4; i++) {
			cardsLeft [i] = 13;
		}
		for (int i = 0; i < 52; i++) {
			_allCardsLeft.Add (i);
		}
		for(int i=0; i<cards.Length;i++){
			aCards[i] = cards[i];
			_allCardsLeft.Remove(cards[i]);
		}
		this.justPlayed = new CardObject[0];
		this.myCards = new List<CardObject>(13);
		// Sorting puts the hand in ascending order, so myCards[0] is the lowest card and later
		// move lists keep that order.
		System.Array.Sort(aCards);
		for(int i=0; i< aCards.Length; i++){
			this.myCards.Add(new CardObject(aCards[i]));
		}
		AnalyzeHand ();
		// With no previous winner (-1), the bot leads only when it holds card 0; otherwise the
		// player who won the last round leads.
		if (lastWinner == -1) {
			if(myCards[0].cardValue == 0){
				next = position;
				_myMove = true;
			}
		} else {
			next = lastWinner;
			if(next == position){
				_myMove = true;
			} else {
				_myMove = false;
			}
		}
		firstMove = true;
		if (_myMove) {
			moveToBeat = null;
		}
		UpdateCardsLeft ();
		if (playerInfoUI) {
			playerInfoUI.SetPlayedCards (null);
		}
	}

	public override void SendScore (int[] scores, int[] cards, int[] achievementIds, float[] scoreMultiplier, float[] scoreInsurance, int pointMultiplier, bool didNotDingDai)
	{
		if (scores [position] > 0) {
			// The cast truncates toward zero: a score of 10 with multiplier 1.5 adds 15, and -7
			// with insurance 0.5 adds -3.
			score += (int)(scores [position] * scoreMultiplier [position]);
			// The streak counts consecutive positive results; any zero or negative score resets
			// it.
			streak++;
		} else {
			score += (int)(scores [position] * scoreInsurance [position]);
			streak = 0;
		}
		played++;
		if (playerInfoUI) {
			playerInfoUI.SetScoreAndRounds(score,played,streak);
		}
	}

	public void setCurrentGameState(int position, int next, int[] cardsLeft, int[] moveToBeat, int consecutivePass, int[] cards, int lastWinner, bool midGame, int[] allCardsLeft, int[] tablecard){
		base.setCurrentGameState (position, next, cardsLeft, moveToBeat, consecutivePass, cards, lastWinner, tablecard);

		AnalyzeHand ();

		// Refills the unseen pool from the server's list, then drops the bot's own cards so only
		// cards the opponents could hold remain.
		_allCardsLeft.Clear ();
		for (int i = 0; i < allCardsLeft.Length; i++) {
			_allCardsLeft.Add (allCardsLeft [i]);
		}

		for(int i=0; i<cards.Length;i++){
			_allCardsLeft.Remove(cards[i]);
		}

		UpdateCardsLeft ();

		// A worker thread starts only in mid-game when the bot is next; the first move of a round
		// gets the connector's longer firstMoveTime.
		if (midGame && next == position) {
			_myMove = true;
			if (playerInfoUI) {
				playerInfoUI.SetPlayedCards (null);
			}
			if (firstMove) {
				StartSendingMove(_connector.firstMoveTime);
			} else {
				StartSendingMove(_connector.oneMoveTime);
			}
		} else {
			_myMove = false;
			if (playerInfoUI) {
				playerInfoUI.SetPlayedCards (tablecard);
			}
		}
	}

	/// <summary>
	/// Walks the sorted hand with nested indexes i&lt;j&lt;k&lt;m&lt;n, using testarr as a stack:
	/// each level pushes a card, tests the cards so far, goes deeper and pops on the way out. For
	/// 13 cards this tests 78 pairs, 286 triples and 1287 five-card sets, and a score above -1
	/// marks a valid move. Four-card sets are only an intermediate level and are never tested.
	/// </summary>
	private void AnalyzeHand(){
		_my5Moves.Clear();
		_my3Moves.Clear ();
		_my2Moves.Clear ();
		_my1Moves.Clear ();
		int score = -1;
		List<int> testarr = new List<int> ();
		for (int i = 0; i < myCards.Count; i++) {
			testarr.Add(myCards [i].cardValue);
			// A single's score is its own card value, which the follow branch of SendMove compares
			// directly.
			Move move = new Move(testarr,myCards[i].cardValue);
			_my1Moves.Add(move);
			for (int j = i + 1; j < myCards.Count; j++) {
				testarr.Add(myCards [j].cardValue);
				score = Big2Rules.isPair (testarr.ToArray ());
				if(score > -1){
					_my2Moves.Add(new Move(testarr,score));
				}
				for (int k = j+1; k < myCards.Count; k++) {
					testarr.Add (myCards [k].cardValue);
					score = Big2Rules.isThreeOfAKind(testarr.ToArray());
					if(score > -1){
						_my3Moves.Add(new Move(testarr,score));
					} 
					for(int m = k+1; m < myCards.Count; m++){
						testarr.Add(myCards [m].cardValue);
						for(int n = m+1; n < myCards.Count; n++){
							testarr.Add(myCards [n].cardValue);
							score = Big2Rules.scoreForFiveCards(testarr.ToArray());
							if(score > -1){
								_my5Moves.Add(new Move(testarr,score));
							}
							testarr.RemoveAt(testarr.Count-1);
						}
						testarr.RemoveAt(testarr.Count-1);
					}
					testarr.RemoveAt(testarr.Count-1);
				}
				testarr.RemoveAt(testarr.Count-1);
			}
			testarr.RemoveAt(testarr.Count-1);
		}
		// Must run after the lists are rebuilt, because it reads the pair, triple and five-card
		// lists.
		findRubbish ();
	}

	/// <summary>
	/// A single is rubbish when its card value is 43 or less and the card is in no pair and no
	/// five-card move; for example, a lone card 12 qualifies and card 44 never does. The check runs
	/// only on moves not already flagged, so once a single is flagged it stays rubbish on every
	/// later call from GotMove.
	/// </summary>
	void findRubbish(){
		_rubbish1Moves.Clear ();
		foreach (Move move in _my1Moves) {
			if (move._cards [0] > 43) {
				move._rubbish = false;
			} else if (!move._rubbish) {
				move._rubbish = true;
				foreach (Move pairMove in _my2Moves) {
					if (pairMove.containsCard (move._cards [0])) {
						move._rubbish = false;
						break;
					}
				}
				if (move._rubbish) {
					foreach (Move scoreMove in _my5Moves) {
						if (scoreMove.containsCard (move._cards [0])) {
							move._rubbish = false;
							break;
						}
					}
				}
			}
			if (move._rubbish) {
				_rubbish1Moves.Add (move);
			}
		}
		
		_rubbish2Moves.Clear ();
		foreach (Move move in _my2Moves) {
			// The same idea for pairs, with a threshold of 39. A pair whose cards appear only in
			// five-card moves scoring 301 to 400 stays rubbish but is flagged for pairing into that
			// kind of move. Any other five-card use, in whatever order, clears the rubbish flag.
			if (move._cards [0] > 39) {
				move._rubbish = false;
			} else if (!move._rubbish) {
				move._rubbish = true;
				// The full-house flag starts true with the rubbish flag and is cleared together
				// with it when a three-of-a-kind contains the pair's first card.
				move._rubbishPairForFullHouse = true;
				foreach (Move pairMove in _my3Moves) {
					if (pairMove.containsCard (move._cards [0])) {
						move._rubbish = false;
						move._rubbishPairForFullHouse = false;
						break;
					}
				}
				if (move._rubbish) {
					foreach (Move scoreMove in _my5Moves) {
						// Unlike singles, a pair counts as used when either of its two cards
						// appears in a five-card move.
						if (scoreMove.containsCard (move._cards [0]) || scoreMove.containsCard(move._cards[1])) {
							if(scoreMove._score > 300 && scoreMove._score < 401){
								move._rubbishPairForFullHouse = true;
							} else {
								move._rubbish = false;
								break;
							}
						}
					}
				}
			}
			if (move._rubbish) {
				_rubbish2Moves.Add (move);
			}
		}
	}

	/// <summary>
	/// Three cases build the candidates. On the opening move of a game, only moves holding card 0
	/// qualify, at most one of each size. On a free lead, after three passes or with nothing to
	/// beat, every size is offered and passing is not. Otherwise only stronger moves of the same
	/// size as moveToBeat qualify, usually along with a pass.
	/// </summary>
	public void SendMove() {
		if (next != position) {
			Debug.Log ("Send move next = " + next + " position = " + position);
			return;
		} 
		List<Move> my1Moves = new List<Move> ();
		List<Move> my2Moves = new List<Move> ();
		List<Move> my3Moves = new List<Move> ();
		List<Move> my5Moves = new List<Move> ();
		List<Move> allMoves = new List<Move> ();
		// An empty card list scored -1; sending it means passing.
		Move noMove = new Move (new List<int>(), -1);
		bool noMoveFound = false;
		bool considerRubbish = false;
		if (firstMove && lastWinner == -1) {
			foreach (Move move in _my1Moves) {
				if(move.containsCard(0)){
					allMoves.Add(move);
					my1Moves.Add(move);
					break;
				}
			}
			foreach (Move move in _my2Moves) {
				if(move.containsCard(0)){
					allMoves.Add(move);
					my2Moves.Add(move);
					break;
				}
			}
			foreach (Move move in _my3Moves) {
				if(move.containsCard(0)){
					allMoves.Add(move);
					my3Moves.Add(move);
					break;
				}
			}
			foreach (Move move in _my5Moves) {
				if(move.containsCard(0)){
					allMoves.Add(move);
					my5Moves.Add(move);
					break;
				}
			}
		} else if (consecutivePass == 3 || moveToBeat == null || moveToBeat.Length == 0) {
			// When the next seat holds one card, the lead is the highest single, which is last in
			// the ascending list.
			if(cardsLeft[(position+1)%4] == 1){
				Move myMove = _my1Moves[_my1Moves.Count-1];
				allMoves.Add(myMove);
				my1Moves.Add(myMove);
			} else {
				considerRubbish = false;
				// Singles are added in ascending order, and the loop stops right after a rubbish
				// single when more than one rubbish single exists. With singles 3, 7 (rubbish) and
				// 20 and two rubbish singles in hand, the candidates are 3 and 7.
				foreach (Move move in _my1Moves) {
					if(move._rubbish){
						considerRubbish = true;
					}
					allMoves.Add(move);
					my1Moves.Add(move);
					if(considerRubbish && _rubbish1Moves.Count > 1){
						break;
					}
				}
			}
			considerRubbish = false;
			foreach (Move move in _my2Moves) {
				// With exactly two cards in hand, allMoves is cleared before the pair is added, so
				// a pair that empties the hand becomes the only candidate and is picked without
				// simulation.
				if(myCards.Count == 2){
					allMoves.Clear();
				}
				if(move._rubbish){
					considerRubbish = true;
				}
				allMoves.Add(move);
				my2Moves.Add(move);
				if(considerRubbish){
					break;
				}
			}
			foreach (Move move in _my3Moves) {
				if(myCards.Count == 3){
					allMoves.Clear();
				}
				allMoves.Add(move);
				my3Moves.Add(move);
			}
			foreach (Move move in _my5Moves) {
				if(myCards.Count == 5){
					allMoves.Clear();
				}
				allMoves.Add(move);
				my5Moves.Add(move);
			}
		} else {
			bool atLeastOneMove = false;
			bool perfectMove = false;
			int moveScore = -1;
			switch (moveToBeat.Length) {
			case 1:
				// The next seat holds one card, so only the highest single may answer: it is
				// played if it beats the table, otherwise the bot passes.
				if (cardsLeft [(position + 1) % 4] == 1) {
					Move myMove = _my1Moves[_my1Moves.Count-1];
					if(myMove._score > moveToBeat[0]){
						allMoves.Add(myMove);
						my1Moves.Add(myMove);
					} else {
						allMoves.Add(noMove);
						noMoveFound = true;
					}
				} else {
					foreach (Move move in _my1Moves) {
						if (move._score > moveToBeat [0]) {
							if(move._rubbish){
								considerRubbish = true;
							}
							if(myCards.Count == 1){
								perfectMove = true;
							}
							allMoves.Add(move);
							my1Moves.Add(move);
							if(considerRubbish && _rubbish1Moves.Count > 1){
								break;
							}
						}
					}
					// The pass is left out when the bot can go out or when a beating rubbish
					// single is among the candidates, which forces a play.
					if(!perfectMove && !considerRubbish){
						allMoves.Add(noMove);
						noMoveFound = true;
					}
				}
				break;
			case 2:
				moveScore = Big2Rules.isPair (moveToBeat);
				foreach (Move move in _my2Moves) {
					if (move._score > moveScore) {
						if(move._rubbish){
							// Only the first beating rubbish pair is taken; later rubbish pairs
							// are skipped, and the loop ends there when the hand holds more than
							// one rubbish pair.
							if(considerRubbish){
								continue;
							}
							considerRubbish = true;
						}
						if(myCards.Count == 2){
							allMoves.Clear();
							perfectMove = true;
						}
						allMoves.Add(move);
						my2Moves.Add(move);
						atLeastOneMove = true;
						if(considerRubbish && _rubbish2Moves.Count > 1){
							break;
						}
					}
				}
				// A pass is offered unless the bot goes out, a rubbish pair is offered, or the
				// next seat has one card while a beating pair exists and consecutivePass is 2.
				if (!perfectMove && (cardsLeft [(position + 1) % 4] != 1 || !atLeastOneMove || consecutivePass != 2) && !considerRubbish) {
					allMoves.Add (noMove);
					noMoveFound = true;
				}
				break;
			case 3:
				moveScore = Big2Rules.isThreeOfAKind (moveToBeat);
				foreach (Move move in _my3Moves) {
					if (move._score > moveScore) {
						if(myCards.Count == 3){
							allMoves.Clear();
							perfectMove = true;
						}
						allMoves.Add (move);
						my3Moves.Add (move);
						atLeastOneMove = true;
					}
				}
				if (!perfectMove && (cardsLeft [(position + 1) % 4] != 1 || !atLeastOneMove || consecutivePass != 2)) {
					allMoves.Add (noMove);
					noMoveFound = true;
				}
				break;
			case 5:
				moveScore = Big2Rules.scoreForFiveCards (moveToBeat);
				foreach (Move move in _my5Moves) {
					// An equal five-card score still qualifies when Big2Rules.canPlay returns 0
					// for the two card sets.
					if (move._score > moveScore || (move._score == moveScore && Big2Rules.canPlay(move._cards,moveToBeat)==0)) {
						if(myCards.Count == 5){
							allMoves.Clear();
							perfectMove = true;
						}
						allMoves.Add (move);
						my5Moves.Add (move);
						atLeastOneMove = true;
					}
				}
				if (!perfectMove && (cardsLeft [(position + 1) % 4] != 1 || !atLeastOneMove || consecutivePass != 2)) {
					allMoves.Add (noMove);
					noMoveFound = true;
				}
				break;
			default :
				Debug.Log("S12353 wrong number of cards for bot");
				// Table moves of any length other than 1, 2, 3 or 5 throw here, before the try
				// block below.
				throw new System.Exception("S12353 wrong number of cards for bot");
			}
		}

		// Among five-card candidates scoring 301 to 400, one list is kept per distinct score. If a
		// move with that score uses a pair rank matching a pair flagged _rubbishPairForFullHouse,
		// only the first such move stays; otherwise every move with that score stays. For example,
		// two moves scoring 350 where one uses a flagged pair leave only that one.
		try {
			List<Move> newFHMoves = new List<Move>();
			List<Move> allFHMoves = new List<Move>();
			List<int> finalScores = new List<int>();

			foreach (Move move in my5Moves) {
				if(move._score > 300 && move._score < 401){
					allFHMoves.Add(move);
					if(!finalScores.Contains(move._score)){
						finalScores.Add(move._score);
					}
				}
			}

			for(int i=0; i<finalScores.Count; i++){
				bool foundRubbishTopNPair = false;
				foreach (Move move in allFHMoves) {
					if(finalScores[i] == move._score){
						int pairRank = Big2Rules.pairRankForFullHouse(move._cards);
						foreach(Move pairMove in _my2Moves){
							if(Big2Rules.getRank(pairMove._cards[0]) == pairRank && pairMove._rubbishPairForFullHouse){
								foundRubbishTopNPair = true;
								newFHMoves.Add(move);
								break;
							}
						}
					} 
					if(foundRubbishTopNPair){
						break;
					}
				} 
				if(!foundRubbishTopNPair){
					foreach(Move move in allFHMoves){
						if(finalScores[i] == move._score){
							newFHMoves.Add(move);
						}
					}
				}
			}

			foreach (Move move in allFHMoves) {
				my5Moves.Remove(move);
				allMoves.Remove(move);
			}
			// Survivors are appended at the end, so my5Moves[0] below can differ from the first
			// five-card move found earlier.
			foreach (Move move in newFHMoves) {
				my5Moves.Add (move);
				allMoves.Add (move);
			}



			double maxScore = -100; int topMove = -1; 
			System.DateTime loopStart = System.DateTime.Now;
			// A lone candidate is chosen without any simulation.
			if (allMoves.Count == 1 ) {
				topMove = 0;
				_mySelectedMove = allMoves [0]._cards;
			}else if (allMoves.Count > 8 && _allCardsLeft.Count > 25) {
				List<Move> newMoves = new List<Move> ();
				if(noMoveFound){
					newMoves.Add(noMove);
				}
				if(my1Moves.Count > 0){
					newMoves.Add(my1Moves[0]);
				}
				if(my2Moves.Count > 0){
					newMoves.Add(my2Moves[0]);
				}
				if(my3Moves.Count > 0){
					newMoves.Add(my3Moves[0]);
				}
				if(my5Moves.Count > 0){
					newMoves.Add(my5Moves[0]);
				}
				double[] newMoveSum = new double[newMoves.Count];
				for(int i=0; i<newMoves.Count; i++){
					newMoveSum[i] = 200;
				}
				bool hasPerfectMove = false;
				// Each pass adds one playout per candidate, for up to _botRound passes, and stops
				// once 4 seconds have passed since loopStart. A candidate that uses every card in
				// hand ends the search at once.
				for(int j=0; j<this._botRound; j++){
					if(hasPerfectMove){
						break;
					}
					for(int i=0; i<newMoves.Count; i++){
						if(newMoves[i]._cards.Length == myCards.Count){
							topMove = i;
							hasPerfectMove = true;
							break;
						}
						double returnMoveSum = this.expectedScoreForMove(newMoves[i]._cards);
						newMoveSum[i] = returnMoveSum + newMoveSum[i];
					}
					if((System.DateTime.Now-loopStart).TotalSeconds >= 4){
						break;
					}
				}

				if(!hasPerfectMove){
					// The strict comparison keeps the earliest candidate when totals tie; the -100
					// per round floor lies below any reachable sum.
					maxScore = -100 * _botRound;
					for(int i=0; i<newMoves.Count; i++){
						if(newMoveSum[i] > maxScore){
							maxScore = newMoveSum[i];
							topMove = i;
						}
					}
				}
				_mySelectedMove = newMoves [topMove]._cards;
			}else{

				double[] meanScore = new double[allMoves.Count];
				for(int i=0; i<allMoves.Count; i++){
					meanScore[i] = 0;
				}
				bool hasPerfectMove = false;
				for(int j=0; j<_botRound; j++){
					for(int i=0; i<allMoves.Count; i++){
						// Same search over all candidates, with sums starting at 0; only their
						// order matters.
						if(allMoves[i]._cards.Length == myCards.Count){
							topMove = i;
							hasPerfectMove = true;
							break;
						}
						double returnMoveSum = this.expectedScoreForMove(allMoves[i]._cards);
						meanScore[i] = returnMoveSum + meanScore[i];
					}
					if(hasPerfectMove){
						break;
					}
					if((System.DateTime.Now-loopStart).TotalSeconds >= 4){
						break;
					}
				}

				if(!hasPerfectMove){
					maxScore = -100 * _botRound;
					for(int i=0; i<allMoves.Count; i++){
						if(meanScore[i] > maxScore){
							maxScore = meanScore[i];
							topMove = i;
						}
					}
				}

				_mySelectedMove = allMoves [topMove]._cards;
			}
			
			// When selection took under one second, the worker sleeps 300 ms, so Done is never set
			// sooner than that.
			if((System.DateTime.Now-loopStart).TotalSeconds <1){
				System.Threading.Thread.Sleep(300);
			}
		} catch (System.Exception e){
			Debug.LogError(e.StackTrace);
			Debug.LogError(e.Message);
		}
	}
	
	/// <summary>
	/// Runs one random playout of the game after the bot plays testmove (empty for a pass) and
	/// returns a score where higher is better. The base is 52: a win adds scoreForCardsLeft for
	/// each opponent, a loss subtracts it for the bot's own remainder, and the result is multiplied
	/// by 0.95 for each full round played. A loss costing 10 after two rounds gives (52-10)×0.9025
	/// = 37.905.
	/// </summary>
	double expectedScoreForMove(int[] testmove){
		List<List<int>> allCards = new List<List<int>> ();

		List<int> firstPlayer = new List<int> ();
		foreach (CardObject card in myCards) {
			firstPlayer.Add(card.cardValue);
		}
		foreach(int cardVal in testmove){
			firstPlayer.Remove(cardVal);
		}

		allCards.Add (firstPlayer);
		
		List<int> arrayShuffle = new List<int> ();
		foreach(int val in _allCardsLeft){
			arrayShuffle.Add(val);
		}

		System.Random rnd = _random;

		// Forward Fisher–Yates shuffle: rnd.Next(j) returns 0 to j-1, so n falls in i to Count-1
		// and every order is equally likely.
		for(int i=0; i<arrayShuffle.Count; ++i)
		{
			int j = arrayShuffle.Count - i;
			int n = rnd.Next(j)+i;
			int val = arrayShuffle[i]; 
			arrayShuffle[i] = arrayShuffle[n];
			arrayShuffle[n] = val;
		}

		// Seat i here is i places after the bot; each opponent takes as many cards from the end of
		// the shuffled pool as the real seat holds.
		for (int i = 1; i < 4; i++) {
			firstPlayer = new List<int> ();
			for(int j =0; j< cardsLeft[(position+i)%4]; j++){
				firstPlayer.Add(arrayShuffle[arrayShuffle.Count-1]);
				arrayShuffle.RemoveAt(arrayShuffle.Count-1);
			}
			allCards.Add(firstPlayer);
		}

		List<MiniGamePlayer> miniPlayers = new List<MiniGamePlayer> ();
		for (int i = 0; i < 4; i++) {
			MiniGamePlayer player = new MiniGamePlayer(allCards[i]);
			miniPlayers.Add(player);
		}
		bool won = false;
		// Play resumes at seat 1, because the bot's testmove counts as seat 0's turn.
		int nextPlayer = 1;
		int localConsecutivePass = consecutivePass;
		List<int> moveToBeat = new List<int>();
		
		// For a tested pass, the current table move carries over, and the pass that makes three in
		// a row clears it for a free lead.
		if(testmove.Length == 0){
			moveToBeat.Clear();
			if(this.moveToBeat != null){
				for(int i =0; i< this.moveToBeat.Length; i++){
					moveToBeat.Add(this.moveToBeat[i]);
				}
			}
			localConsecutivePass+=1;
			if(localConsecutivePass == 3){
				localConsecutivePass=0;
				moveToBeat.Clear();
			}
		} else {
			moveToBeat.Clear();
			foreach (int val in testmove) {
				moveToBeat.Add(val);
			}
			localConsecutivePass = 0;
		}
		int roundCount = 0;
		while (!won) {
			// getMove is told when the seat after the mover is down to one card.
			bool forceSuitableMove = (miniPlayers[(nextPlayer+1)%4].getCardsLeft() == 1);
			int[] returnMove = miniPlayers[nextPlayer].getMove(moveToBeat,forceSuitableMove,localConsecutivePass);
			if(returnMove.Length == 0){
				localConsecutivePass+=1;
				if(localConsecutivePass == 3){
					moveToBeat.Clear();
					localConsecutivePass=0;
				}
			} else if( miniPlayers[nextPlayer].getCardsLeft() == 0) {
				won = true;
			} else {
				moveToBeat.Clear();
				foreach (int val in returnMove) {
					moveToBeat.Add(val);
				}
				localConsecutivePass = 0;
			}
			nextPlayer = (nextPlayer + 1) % 4;
			if(nextPlayer == 0){
				// One round is counted each time the turn wraps back to the bot's seat.
				roundCount ++;
			}
		}
		double returnscore = 13*4;
		MiniGamePlayer botPlayer = miniPlayers [0];
		if (botPlayer.getCardsLeft () == 0) {
			for(int i =1; i < 4; i++){
				returnscore += Big2Rules.scoreForCardsLeft(miniPlayers[i].getCardsLeft());
			}
		} else {
			returnscore -= Big2Rules.scoreForCardsLeft(botPlayer.getCardsLeft());
		}
		for(int i =0; i< roundCount; i++){
			returnscore *= 0.95;
		}

		return returnscore;
	}
	
	public override void GotTable (string tablename,int position)
	{
		/* do not care about who else comes in */
	}

	/// <summary>
	/// For the bot's own move, each played card is removed from the hand and from every move
	/// containing it; the rubbish flags and UI are then refreshed. Cards played by other seats
	/// leave the unseen pool, and the pass count and move to beat are updated for every move.
	/// </summary>
	public override void GotMove (int pos, int remaining, int[] cards, int[] achievementIds, int pointMultiplier)
	{
		this.firstMove = false;
		cardsLeft [pos] = remaining;
		if (pos == position) {
			/* our move, remove from our cards */
			foreach (int c in cards) {
				myCards.Remove(new CardObject(c));
				foreach(Move move in _my1Moves){
					if(move.containsCard(c)){
						// Each card has exactly one single, and the break exits the loop before
						// the enumerator advances past the removal.
						_my1Moves.Remove(move);
						break;
					}
				}
				// Matches are gathered first and removed afterwards, because removing from a List
				// inside its own foreach throws InvalidOperationException.
				List<Move> delMoves = new List<Move>();
				foreach(Move move in _my2Moves){
					if(move.containsCard(c)){
						delMoves.Add(move);
					}
				}
				foreach (Move move in delMoves) {
					_my2Moves.Remove(move);
				}
				delMoves.Clear();
				foreach(Move move in _my3Moves){
					if(move.containsCard(c)){
						delMoves.Add(move);
					}
				}
				foreach (Move move in delMoves) {
					_my3Moves.Remove(move);
				}
				delMoves.Clear();
				foreach(Move move in _my5Moves){
					if(move.containsCard(c)){
						delMoves.Add(move);
					}
				}
				foreach (Move move in delMoves) {
					_my5Moves.Remove(move);
				}
				delMoves.Clear();
			}
			findRubbish();
			SetPlayedCards(cards);
			UpdateCardsLeft();
		}

		if (pos != position) {
			foreach(int c in cards){
				_allCardsLeft.Remove(c);
			}
		}

		/* regardless, update remaining count */
		cardsLeft [pos] = remaining;
		
		/* track consecutive passes */
		int ln = cards.Length;
		if (ln == 0) {
			consecutivePass++;
			if (consecutivePass == 3) {
				moveToBeat = null;
			}
		} else {
			consecutivePass = 0;
			moveToBeat = new int[cards.Length];
			for (int i = 0; i < cards.Length; i++) {
				moveToBeat[i] = cards[i];
			}
		}
		next = (pos + 1) % 4;
		// A difference of 1 means the mover sits just before the bot: with position 0 and pos 3,
		// (0-3+4)%4 = 1, so the bot is next.
		if ((position - pos + 4) % 4 == 1) {
			if (playerInfoUI) {
				playerInfoUI.SetPlayedCards (null);
			}
			_myMove = true;
		} else {
			_myMove = false;
		}
		// An empty hand ends the round; the recorded lastWinner decides who leads in the next
		// DealtHand.
		if (remaining == 0) {
			/* round is over, record the winner */
			next = -1;
			lastWinner = pos;
			moveToBeat = null;
			UpdateCardsLeft();
			return;
		}
	}
	
	public override void RejectedMove (bool shouldResend,string reason)
	{
		Debug.Log ( "TODO : Bot Rejected Move "+reason );
	}

	/// <summary>
	/// The countdown is reset before the thread starts. If the previous run has not returned to
	/// Idle, the main thread first waits for that worker to finish.
	/// </summary>
	public void StartSendingMove (float timeAllowed)
	{
		_moveTime = timeAllowed;
		_timeLeft = _moveTime;
		if (playerInfoUI) {
			playerInfoUI.ShowCountDown();
			playerInfoUI.SetCountDownPercentage(1);
		}

		if (CurrentState != BotState.Idle) {
			Debug.LogError( "We are still in sending move and another has begun" );
			AbortSendingMove();
		}
		CurrentState = BotState.Running;
		m_Thread = new Thread(new ThreadStart(Run));
		m_Thread.Start();
	}

	public void AbortSendingMove(){
		// Join blocks the caller until Run returns; it does not interrupt the worker.
		m_Thread.Join();
	}

	void Run()
	{
		// Done is set only after SendMove returns, so Update reads _mySelectedMove after it has
		// been written.
		SendMove ();
		CurrentState = BotState.Done;
	}

	/// <summary>
	/// Polled on the main thread each frame. With 15 s allowed and 6 s gone, the bar shows 0.6.
	/// </summary>
	void Update()
	{
		if (CurrentState == BotState.Done) {
			// The move is sent from the main thread, and the state returns to Idle so the next
			// StartSendingMove can proceed without waiting.
			OnFinished ();
			CurrentState = BotGamePlayer.BotState.Idle;
		} else if (CurrentState == BotState.Running) {
			_timeLeft-= Time.deltaTime;
			if (playerInfoUI) {
				playerInfoUI.SetCountDownPercentage(_timeLeft/_moveTime);
			}
		}
	}
	protected void OnFinished(){
		if (playerInfoUI) {
			playerInfoUI.HideCountDown();
		}
		// Sends whatever _mySelectedMove holds; an empty array is a pass.
		_connector.sendMove (position, _mySelectedMove);
	}

}
