using UnityEngine;

/// <summary>
/// Releasing on this collider submits the password change.
/// </summary>
public class ChangePasswordButton : MonoBehaviour
{
	public ChangePasswordPanelScript _changePasswordPanel;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnMouseUpAsButton ()
	{
		_changePasswordPanel.SendChangePassword ();	
	}
}
