using System;
using System.Collections.Generic;

/// <summary>
/// A saved single-player game: seat by seat, the scores, the hands and the cards last played.
/// </summary>
[Serializable]
public class GameState {
	public int[] scores;
	public int round;
	public bool inGame;
	public int lastWinner;
	public int turn;
	public List<int>[] hands;
	public List<int>[] tableCards;
}
