/*
 * Holds an achievement's name key, description key and point value, all set through the
 * constructor.
 */
using UnityEngine;

public class Achievement
{
		public string nameKey;
		public string descriptionKey;
		public int points;
	
		public Achievement (string nameKey, string descriptionKey, int points)
		{
				this.nameKey = nameKey;
				this.descriptionKey = descriptionKey;
				this.points = points;
		}
}
