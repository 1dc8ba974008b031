using UnityEngine;

/// <summary>
/// Mouse-down does nothing; closing happens only on release over the button.
/// </summary>
public class CancelForgotPasswordButton : MonoBehaviour
{
	public ForgotPasswordPanelScript _forgotPasswordPanel;

	// Use this for initialization
	void Awake () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void OnMouseDown()
	{

	}
	void OnMouseUpAsButton ()
	{
		_forgotPasswordPanel.DismissForgotPasswordView ();
	}
}
