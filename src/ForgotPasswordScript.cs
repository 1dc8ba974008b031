using UnityEngine;

/// <summary>
/// Opens the forgot-password alert and passes along the login panel.
/// </summary>
public class ForgotPasswordScript : MonoBehaviour {

	public AlertPanel _alertPanel;
	public LoginPanelScript _loginPanel;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseUpAsButton() {
		_alertPanel.showForgotPassword(_loginPanel.gameObject);
	}
}
