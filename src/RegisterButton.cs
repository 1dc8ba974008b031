/*
 * Sends a click released over this object to the registration panel's SendRegistration.
 */
using UnityEngine;

public class RegisterButton : MonoBehaviour {
	
	public RegistrationPanelScript _registrationPanel;
	
	// Use this for initialization
	void Start () {
		
	}

	void OnMouseUpAsButton()
	{
		_registrationPanel.SendRegistration();
	}
}
