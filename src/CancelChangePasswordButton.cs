using UnityEngine;

/// <summary>
/// Releasing on this collider closes the change-password panel.
/// </summary>
public class CancelChangePasswordButton : MonoBehaviour
{
	public ChangePasswordPanelScript _changePasswordPanel;

	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnMouseUpAsButton ()
	{
		_changePasswordPanel.DismissChangePasswordView();
	}
}
