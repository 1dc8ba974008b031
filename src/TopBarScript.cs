using UnityEngine;

/// <summary>
/// The top bar on "1TopBar": the player's points, score, games and streak, and the menu that shows one right-hand
/// panel at a time (shop, my stuff, achievements, leaders, stats, settings).
/// </summary>
public class TopBarScript : MonoBehaviour {
	/// <summary>
	/// On a child object: hiding the points hides that object.
	/// </summary>
	public TextMesh _pointsText;
	public TextMesh _scoreText;
	public TextMesh _gamesText;
	public TextMesh _streakText;
	/// <summary>
	/// The points display follows this field; games without points turn it off.
	/// </summary>
	public bool _showPoints = true;
	public GameObject _menu;
	public GameObject _shopPanel;

	int _points;
	GameObject _panel;

	void Update () {
		_pointsText.gameObject.SetActive (_showPoints);
	}

	public void UpdatePoints (int points) {
		_points = points;
		_pointsText.text = "" + points;
	}

	/// <summary>
	/// A coin of a win arriving: only the shown points move, the balance is the server's.
	/// </summary>
	public void AddPoints (int points) {
		UpdatePoints (_points + points);
	}

	public void UpdateScoreAndRounds (int score, int rounds, int streak) {
		_scoreText.text = "" + score;
		_gamesText.text = "" + rounds;
		_streakText.text = "" + streak;
	}

	public void HidePoints () {
		_showPoints = false;
	}

	public bool IsMenuShowing () {
		return _menu.activeSelf || _panel;
	}

	/// <summary>
	/// The menu button: opens the menu, or closes it and the panel it shows.
	/// </summary>
	public void ToggleMenu () {
		bool open = !IsMenuShowing ();
		ShowPanel (null);
		_menu.SetActive (open);
	}

	/// <summary>
	/// A menu entry: shows this panel in place of the open one; null closes the open one.
	/// </summary>
	public void ShowPanel (GameObject panel) {
		if (panel == _panel) {
			return;
		}
		if (_panel) {
			SetShow (_panel, false);
		}
		_panel = panel;
		if (panel) {
			SetShow (panel, true);
		}
	}

	public void showShop () {
		ShowPanel (_shopPanel);
	}

	static void SetShow (GameObject panel, bool show) {
		RightPanel rightPanel = panel.GetComponent<RightPanel> ();
		if (rightPanel) {
			rightPanel.SetShow (show);
		} else {
			panel.SetActive (show);
		}
	}
}
