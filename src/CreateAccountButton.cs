/*
 * Opens the registration alert when released as a button. The optional info object and accounts
 * menu are hidden only when they are assigned. When _fromTSLogin is set, the cancel button is
 * marked so that it knows registration began from the title screen.
 */
using UnityEngine;

public class CreateAccountButton : MonoBehaviour {
	public AlertPanel _alertPanel;
	public GameObject _accountsMenu;
	public CancelRegistrationButton _CRB;
	public bool _fromTSLogin;
	public GameObject _AnonInfoToHide;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseUpAsButton() {
		Debug.Log("TODO : create account");
		if(_AnonInfoToHide){
			_AnonInfoToHide.SetActive(false);
		}
		_alertPanel.showRegistration();
		if(_accountsMenu){
			_accountsMenu.SetActive(false);
		}
		if(_fromTSLogin){
			_CRB._fromTitleScreen = true;
		}

	}
}
