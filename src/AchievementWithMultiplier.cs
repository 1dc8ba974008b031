/*
 * Pairs an achievement with an integer multiplier, both set once by the constructor.
 */
using UnityEngine;

public class AchievementWithMultiplier {
	public Achievement _achievement;
	public int _multiplier;

	public AchievementWithMultiplier(Achievement achievement, int multiplier){
		_achievement = achievement;
		_multiplier = multiplier;
	}
}
