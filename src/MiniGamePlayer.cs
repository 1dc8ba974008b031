/*
 * A simple computer opponent for Big Two that keeps its own sorted hand. At construction it lists
 * every pair, three of a kind and scoring five-card hand it can form. getMove builds the list of
 * legal replies to the move to beat, including a pass where allowed, and picks one at random. It
 * then removes the played cards from the hand and drops every listed combination that used them,
 * so the lists stay in step with the hand. Move holds one candidate: its card values and the score
 * Big2Rules gave it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniGamePlayer
{
	/// <summary>
	/// A copy of the dealt hand, kept sorted. getMove removes cards as they are played.
	/// </summary>
	private List<int> _currentHand = new List<int> ();
	
	private List<Move> _my5Cards = new List<Move> ();
	private List<Move> _my3Cards = new List<Move> ();
	private List<Move> _my2Cards = new List<Move> ();
	
	public MiniGamePlayer (List<int> hand)
	{
		_currentHand.Clear ();
		foreach (int card in hand) {
			_currentHand.Add (card);
		}
		_currentHand.Sort ();
		List<int> tmp = new List<int> ();
		Move tmpMove;
		int score = -1;
		
		// The nested loops use tmp as a stack. Each level pushes one card at a higher index than
		// the level above and pops it on the way out, so every ascending combination of 2, 3 and 5
		// cards is tested exactly once. A 13-card hand tests 78 pairs, 286 triples and 1287
		// five-card sets, and a score above -1 means the rules accept the set.
		for (int i=0; i<_currentHand.Count; i++) {	
			
			tmp.Add (_currentHand [i]);
			
			for (int j=i+1; j<_currentHand.Count; j++) {
				
				tmp.Add (_currentHand [j]);

                score = Big2Rules.isPair (tmp.ToArray ());
				if (score > -1) {
					tmpMove = new Move (tmp, score);
					_my2Cards.Add (tmpMove);	
				}
				for (int z=j+1; z<_currentHand.Count; z++) {	
					
					tmp.Add (_currentHand [z]);
					
					score = Big2Rules.isThreeOfAKind (tmp.ToArray ());
					if (score > -1) {
						tmpMove = new Move (tmp, score);
						_my3Cards.Add (tmpMove);
					}
					
					for (int k=z+1; k<_currentHand.Count; k++) {

                        tmp.Add (_currentHand [k]);
						
						for (int l=k+1; l<_currentHand.Count; l++) {
							
							tmp.Add (_currentHand [l]);
							
							score = Big2Rules.scoreForFiveCards (tmp.ToArray ());
							if (score > -1) {
								tmpMove = new Move (tmp, score);
								_my5Cards.Add (tmpMove);
							}
							tmp.RemoveAt (tmp.Count - 1);
						}						
						tmp.RemoveAt (tmp.Count - 1);
					}
					tmp.RemoveAt (tmp.Count - 1);
				}
				tmp.RemoveAt (tmp.Count - 1);
			}
			tmp.RemoveAt (tmp.Count - 1);
		}
	}    

    public int getCardsLeft()
    {
        return _currentHand.Count;
    }
    
	/// <summary>
	/// moveToBeat holds the cards to beat and is empty when this player leads. Any size other than
	/// 0, 1, 2, 3 or 5 throws.
	/// </summary>
	public int[] getMove (List<int> moveToBeat, bool nextGuyLastCard, int consecutivePass)
	{
		List<Move> possibleMoves = new List<Move> ();
		List<int> tmp = new List<int> ();
		bool foundBetterInSameScore = false;
		bool nextMoveDefinitelyWin = false;

		int score = -1;
		
		switch (moveToBeat.Count) {
			case 0:
				if (nextGuyLastCard) {
					// if it is the next player last card we need to play the biggest one
					int playCard = _currentHand [_currentHand.Count - 1];
					tmp.Add (playCard);
					Move move = new Move (tmp, 0);
					possibleMoves.Add (move);
				} else {				
						foreach (int card in _currentHand) {
						
						tmp.Clear ();
						tmp.Add (card);
						Move move = new Move (tmp, 0);
						possibleMoves.Add (move);
				}

				}
				// When leading, if one combination can empty the hand, the list is cleared before
				// each add, so only that finishing move is left to pick.
				foreach (Move move in _my2Cards) {
					if (_currentHand.Count == 2) {
						possibleMoves.Clear ();	
					}
					possibleMoves.Add (move);
      
				}
				
				foreach (Move move in _my3Cards) {
					if (_currentHand.Count == 3) {
						possibleMoves.Clear ();	
					}
					possibleMoves.Add (move);		
				}
				
				foreach (Move move in _my5Cards) {
					if (_currentHand.Count == 5) {
						possibleMoves.Clear ();	
					}
					possibleMoves.Add (move);	
				}
				break;
			case 1:
				// If the next player is on one card, only the highest single is tried. When it
				// can't beat the card on the table, an empty move, which is a pass, is offered
				// instead.
				if (nextGuyLastCard) {
					int lastCard = _currentHand [_currentHand.Count - 1];
					if (lastCard > moveToBeat [0]) {
						tmp.Clear ();
						tmp.Add (lastCard);
						Move move = new Move (tmp, 0);
						possibleMoves.Add (move);	
					} else {
						tmp.Clear ();
						Move move = new Move (tmp, 0);
						possibleMoves.Add (move);	
					}
				} else {
					foreach (int card in _currentHand) {
						if (card > moveToBeat [0]) {
							// A last card that beats the table wins the hand, so no pass is added
							// in that case.
							if (_currentHand.Count == 1) {
								nextMoveDefinitelyWin = true;
							}
							tmp.Clear ();
							tmp.Add (card);
							Move move = new Move (tmp, card);
							possibleMoves.Add (move);
						}
					}
					if (!nextMoveDefinitelyWin) {
						tmp.Clear ();
						Move move = new Move (tmp, -1);
						possibleMoves.Add (move);
					}
				}

				break;
			case 2:
				score = Big2Rules.isPair (moveToBeat.ToArray ());
				foreach (Move move in _my2Cards) {
					if (move._score > score) {
						if (_currentHand.Count == 2) {
							possibleMoves.Clear ();	
							nextMoveDefinitelyWin = true;
						}
						possibleMoves.Add (move);	
						foundBetterInSameScore = true;
					}
				}
				// A pass is offered in all but two cases: when this move empties the hand, or when
				// the next player is on a last card, a beating combination exists and
				// consecutivePass is 2.
				if (!nextMoveDefinitelyWin && (!nextGuyLastCard || !foundBetterInSameScore || consecutivePass != 2)) {
					tmp.Clear ();
					Move move = new Move (tmp, -1);
					possibleMoves.Add (move);
				}
				break;
			case 3:
				score = Big2Rules.isThreeOfAKind (moveToBeat.ToArray ());
				foreach (Move move in _my3Cards) {
					if (move._score > score) {
						if (_currentHand.Count == 3) {
							possibleMoves.Clear ();	
							nextMoveDefinitelyWin = true;
						}
						possibleMoves.Add (move);	
						foundBetterInSameScore = true;
					}
				}
				if (!nextMoveDefinitelyWin && (!nextGuyLastCard || !foundBetterInSameScore || consecutivePass != 2)) {
					tmp.Clear ();
					Move move = new Move (tmp, -1);
					possibleMoves.Add (move);		
				}
				break;
			case 5:
				score = Big2Rules.scoreForFiveCards (moveToBeat.ToArray ());
				foreach (Move move in _my5Cards) {
					if (move._score > score) {
						if (_currentHand.Count == 5) {
							possibleMoves.Clear ();	
							nextMoveDefinitelyWin = true;
						}
						possibleMoves.Add (move);	
						foundBetterInSameScore = true;
					}
				}
				if (!nextMoveDefinitelyWin && (!nextGuyLastCard || !foundBetterInSameScore || consecutivePass != 2)) {
					tmp.Clear ();
					Move move = new Move (tmp, -1);
					possibleMoves.Add (move);	
				}
				break;
			default:
				Debug.Log ("Wrong number of cards for mini game player");
				throw new System.Exception ("Wrong number of cards for mini game player");
   }
		// Each candidate is equally likely to be picked. An empty _cards array in the result means
		// pass.
		int index = new System.Random ().Next (possibleMoves.Count);
		Move finalMove = possibleMoves [index];

		// Each played card is removed from the hand and from every stored combination that
		// contains it, so later calls never offer cards that are already gone.
		foreach (int card in finalMove._cards) {
			_currentHand.Remove (card);
			List<Move> toBeDeleted = new List<Move> ();
			
			foreach (Move move in _my2Cards) {
				if (move.containsCard (card)) {
					toBeDeleted.Add (move);
				}
			}
			
			foreach (Move move in toBeDeleted) {
				_my2Cards.Remove (move);
			}
			
			toBeDeleted.Clear ();
			
			foreach (Move move in _my3Cards) {
				if (move.containsCard (card)) {
					toBeDeleted.Add (move);
				}
			}
			
			foreach (Move move in toBeDeleted) {
				_my3Cards.Remove (move);
			}
			
			toBeDeleted.Clear ();
			
			foreach (Move move in _my5Cards) {
				if (move.containsCard (card)) {
					toBeDeleted.Add (move);
				}
			}
			
			foreach (Move move in toBeDeleted) {
				_my5Cards.Remove (move);
			}
			toBeDeleted.Clear ();
			
		}

		return finalMove._cards;
	}

   
}

/// <summary>
/// One candidate play: a copy of its card values and its score. A pass has no cards.
/// </summary>
public class Move
{
	public int[] _cards;
	public int _score;
	public bool _rubbish;
	public bool _rubbishPairForFullHouse;

	public Move (List<int> cards, int score)
	{
	
		_cards = new int[cards.Count];
		for (int i = 0; i < cards.Count; i++) {
			_cards [i] = cards [i];
		}
		
		_score = score;
	}
	
	public bool containsCard (int card)
	{
		for (int i = 0; i < _cards.Length; i++) {
			if (_cards [i] == card) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the flag only for two-card moves; every other size gives false.
	/// </summary>
	public bool isRubbishPairForFullHouse ()
	{
		
		if (_cards.Length == 2) {
			return _rubbishPairForFullHouse;
		}
		return false;
	}
	
}
