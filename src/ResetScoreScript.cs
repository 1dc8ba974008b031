using UnityEngine;

public class ResetScoreScript : MonoBehaviour {
	public AlertPanel _alertPanel;
	public GameObject _currentPanel;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnMouseUpAsButton() {
		// Hands _currentPanel to the reset-score dialog along with the request.
		_alertPanel.showResetScore(_currentPanel);
	}

}
