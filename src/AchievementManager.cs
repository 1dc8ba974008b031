/*
 * Keeps the earned or unearned state of 32 achievements, each pairing a title key and a
 * description key with a point value, and persists that state in PlayerPrefs as a packed bit mask.
 * The shared instance is built lazily, filling the table and then loading saved flags. Game code
 * asks the check methods which achievement ID a move, a beaten move, a streak or a final score
 * earns, with -1 meaning none. It passes the IDs to earnedAchievements to record and save them,
 * and to totalPointsForAchievements to sum their points.
 */
using UnityEngine;

public class AchievementManager {

	private Achievement[] _achievements;
	/// <summary>
	/// Sizes both arrays and bounds every load and save loop, so it has to match the 32 enum values
	/// and the 32 table entries.
	/// </summary>
	private int _numberOfAchievements = 32;

	/// <summary>
	/// Indexed the same way as _achievements and AchievementID; bit j of the stored mask is entry
	/// j.
	/// </summary>
	private bool[] _earned;

	public static AchievementManager _instance;

	private enum AchievementID {
		ThreeOfAKindPlayed,
		StraightPlayed,
		FlushPlayed,
		FullHousePlayed,
		FourOfAKindPlayed,
		StraightFlushPlayed,
		BeatKFullHouseUp,
		WinStreak3,
		WinStreak5,
		WinStreak10,
		PointsWon3,
		AllBurntWon,
		PerfectGameWon,
		Points1000,
		Points5000,
		Points10000,
		OnlineThreeOfAKindPlayed,
		OnlineStraightPlayed,
		OnlineFlushPlayed,
		OnlineFullHousePlayed,
		OnlineFourOfAKindPlayed,
		OnlineStraightFlushPlayed,
		OnlineBeatKFullHouseUp,
		OnlineWinStreak3,
		OnlineWinStreak5,
		OnlineWinStreak10,
		OnlinePointsWon3,
		OnlineAllBurntWon,
		OnlinePerfectGameWon,
		OnlinePoints1000,
		OnlinePoints5000,
		OnlinePoints10000
	};

	// Use this for initialization
	public AchievementManager () {
		_achievements = new Achievement[_numberOfAchievements];
		//Normal
		_achievements [0] = new Achievement("Achievement.TheThree", "Achievement.TheThreeDesc",1);
		_achievements [1] = new Achievement("Achievement.StraightShot", "Achievement.StraightShotDesc",2);
		_achievements [2] = new Achievement("Achievement.FlushIt", "Achievement.FlushItDesc",3);
		_achievements [3] = new Achievement("Achievement.FullHouse", "Achievement.FullHouseDesc",5);
		_achievements [4] = new Achievement("Achievement.FourOfAKind", "Achievement.FourOfAKindDesc",10);
		_achievements [5] = new Achievement("Achievement.StraightFlush", "Achievement.StraightFlushDesc", 20);
		_achievements [6] = new Achievement("Achievement.InYourFace", "Achievement.InYourFaceDesc",10);
		_achievements [7] = new Achievement("Achievement.WinningStreak", "Achievement.WinningStreakDesc",10);
		_achievements [8] = new Achievement("Achievement.OnFire", "Achievement.OnFireDesc",30);
		_achievements [9] = new Achievement("Achievement.WinningSpree", "Achievement.WinningSpreeDesc",100);
		_achievements [10] = new Achievement("Achievement.3Pointer", "Achievement.3PointerDesc",1);
		_achievements [11] = new Achievement("Achievement.AllBurnt", "Achievement.AllBurntDesc",30);
		_achievements [12] = new Achievement("Achievement.PerfectGame", "Achievement.PerfectGameDesc",100);
		_achievements [13] = new Achievement("Achievement.1000Points", "Achievement.1000PointsDesc",100);
		_achievements [14] = new Achievement("Achievement.5000Points", "Achievement.5000PointsDesc",100);
		_achievements [15] = new Achievement("Achievement.10000Points", "Achievement.10000PointsDesc",100);
		//Online
		_achievements [16] = new Achievement("Achievement.TheThree", "Achievement.TheThreeDesc", 1);
		_achievements [17] = new Achievement("Achievement.StraightShot", "Achievement.StraightShotDesc", 2);
		_achievements [18] = new Achievement("Achievement.FlushIt", "Achievement.FlushItDesc", 3);
		_achievements [19] = new Achievement("Achievement.FullHouse", "Achievement.FullHouseDesc", 5);
		_achievements [20] = new Achievement("Achievement.FourOfAKind", "Achievement.FourOfAKindDesc", 10);
		_achievements [21] = new Achievement("Achievement.StraightFlush", "Achievement.StraightFlushDesc", 20);
		_achievements [22] = new Achievement("Achievement.InYourFace", "Achievement.InYourFaceDesc", 10);
		_achievements [23] = new Achievement("Achievement.WinningStreak", "Achievement.WinningStreakDesc", 10);
		_achievements [24] = new Achievement("Achievement.OnFire", "Achievement.OnFireDesc", 30);
		_achievements [25] = new Achievement("Achievement.WinningSpree", "Achievement.WinningSpreeDesc", 100);
		_achievements [26] = new Achievement("Achievement.3Pointer", "Achievement.3PointerDesc", 1);
		_achievements [27] = new Achievement("Achievement.AllBurnt", "Achievement.AllBurntDesc", 30);
		_achievements [28] = new Achievement("Achievement.PerfectGame", "Achievement.PerfectGameDesc", 100);
		_achievements [29] = new Achievement("Achievement.1000Points", "Achievement.1000PointsDesc", 100);
		_achievements [30] = new Achievement("Achievement.5000Points", "Achievement.5000PointsDesc", 100);
		_achievements [31] = new Achievement("Achievement.10000Points", "Achievement.10000PointsDesc", 100);

		// Runs after the table is built, so _earned exists before any other method reads it.
		loadAchievements ();
	}

	/// <summary>
	/// Creates the manager on first call, which also loads saved flags from PlayerPrefs.
	/// </summary>
	public static AchievementManager Instance(){	//Singleton getter
		if (_instance == null) {
			_instance = new AchievementManager ();
		}
		return _instance;
	}

	public Achievement[] getAchievements(){
		return _achievements;
	}

	/// <summary>
	/// Duplicate IDs just set the same flag twice; an ID outside 0–31 throws before anything is
	/// saved.
	/// </summary>
	public void earnedAchievements(int[] achievementIds){
		foreach(int i in achievementIds){
			_earned [i] = true;
		}

		saveAchievements ();
	}

	private void loadAchievements(){
		_earned = new bool[_numberOfAchievements];

		// The step is 32 bits, so with 32 achievements this loop runs once and reads the single
		// key "Achievement0".
		for (int i = 0; i < _numberOfAchievements; i+=sizeof(int)*8) {
			int loadedInt = PlayerPrefs.GetInt ("Achievement"+i, 0);
			
			for (int j = i; j < _numberOfAchievements; ++j) {
				// Example: a stored value of 5 sets entries 0 and 2 and clears the rest.
				_earned [j] = (loadedInt & (1 << j)) != 0;
			}
		}
	}

	/// <summary>
	/// Replaces every flag with the bits of the given mask, then persists it, so flags not set in
	/// the mask are lost.
	/// </summary>
	public void LoadByAchievementInt(int achievementint){
		_earned = new bool[_numberOfAchievements];
		
		for (int i = 0; i < _numberOfAchievements; ++i) {
			_earned [i] = (achievementint & (1 << i)) != 0;
		}
		
		saveAchievements ();
	}

	public void saveAchievements(){
		for (int i = 0; i < _numberOfAchievements; i+=sizeof(int)*8) {
			int toSaveInt = 0;
			
			for (int j = i; j < _numberOfAchievements; ++j) {
				if(_earned[j]){
					// Setting entry 31 makes the stored int negative; loading reads it back
					// through the same bit test.
					toSaveInt += (1 << j);
				}
			}

			PlayerPrefs.SetInt("Achievement"+i, toSaveInt);
		}

		PlayerPrefs.Save ();
	}

	public bool hasEarned(int index){
		return _earned [index];
	}

	/// <summary>
	/// Tests run in this order and the first match wins, so a move satisfying several checks yields
	/// only one ID.
	/// </summary>
	public int checkForMoveAchievement(int[] move){
		if (Big2Rules.isThreeOfAKind (move) >= 0) {
			return (int)AchievementID.ThreeOfAKindPlayed;
		}
		if (Big2Rules.isStraightFlush (move) >= 0) {
			return (int)AchievementID.StraightFlushPlayed;
		}
		if (Big2Rules.isStraight (move) >= 0) {
			return (int)AchievementID.StraightPlayed;
		}
		if (Big2Rules.isFlush (move) >= 0) {
			return (int)AchievementID.FlushPlayed;
		}
		if (Big2Rules.isFullHouse (move) >= 0) {
			return (int)AchievementID.FullHousePlayed;
		}
		if (Big2Rules.isFourOfAKind (move) >= 0) {
			return (int)AchievementID.FourOfAKindPlayed;
		}
		return -1;
	}

	/// <summary>
	/// Only moves of five or more cards count; the beaten move must score at least 310 and canPlay
	/// must report NoError.
	/// </summary>
	public int checkForBeatMoveAchievement(int[] move, int[] moveToBeat){
		if (moveToBeat == null || move == null) {
			return -1;
		}

		if (move.Length < 5) {
			return -1;
		}
		
		if (Big2Rules.scoreForFiveCards (moveToBeat) >= 310 && Big2Rules.canPlay (move, moveToBeat) == Big2Rules.Big2ErrorCode.NoError) {
			return (int)AchievementID.BeatKFullHouseUp;	//It's a full house of kings or better
		}
		return -1;
	}

	public int checkForStreakAchievement(int streak){	//Streak incremented
		// Matches exact counts only, so the ID comes once as the streak passes 3, 5 or 10, and a
		// streak of 4 gives -1.
		switch (streak) {
		case 3:
			return (int)AchievementID.WinStreak3;
		case 5:
			return (int)AchievementID.WinStreak5;
		case 10:
			return (int)AchievementID.WinStreak10;
		default:
			return -1;
		}
	}

	public int checkForScoreAchievement(int[] scores, int winner){	//Legit end-game win, not campaign win
		
		// Each flag starts true and any loser's score can clear it; with no losers all stay true
		// and the first case wins.
		bool allBurntWon = true;
		bool perfectGameWon = true;
		bool AWIN = true;

		for (int i = 0; i < scores.Length; ++i){

			if(i != winner){	//Checking all of the losers only
				if(scores[i] != -1){	//This means the other player finished with at least 1 card
					allBurntWon = false;
				}
				if(scores[i] > -16){
					AWIN = false;
				}
				if(scores[i] != -52){
					perfectGameWon = false;
				}
			}
		}

		// Checked in this order. Losers all at -1 give PointsWon3; all at -52 give PerfectGameWon
		// before the AWIN case; all at -20 give AllBurntWon.
		if (allBurntWon) {
			return (int)AchievementID.PointsWon3;
		}
		if (perfectGameWon) {
			return (int)AchievementID.PerfectGameWon;
		}
		if (AWIN) {
			return (int)AchievementID.AllBurntWon;
		}
		return -1;
	}

	/// <summary>
	/// Repeated IDs add their points again; an empty array gives 0.
	/// </summary>
	public int totalPointsForAchievements(int[] achievementIds){
		int totPoints = 0;
		foreach (int i in achievementIds) {
			totPoints+=_achievements[i].points;
		}
		return totPoints;
	}
}
