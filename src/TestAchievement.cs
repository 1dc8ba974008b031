using UnityEngine;

public class TestAchievement : MonoBehaviour {
	public AlertPanel _alertPanel;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Debug button that raises the alert for achievement 10; it needs at least 11 achievements.
	/// </summary>
	void OnGUI() {
		if (GUI.Button(new Rect(10, 70, 150, 30), "3 pointer achievement"))
		{
			Achievement ach = AchievementManager.Instance().getAchievements()[10];
			_alertPanel.addAchievement(ach, 0, 10);
		}
	}
}
