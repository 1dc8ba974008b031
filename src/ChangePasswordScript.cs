using UnityEngine;

public class ChangePasswordScript : MonoBehaviour {
	public AlertPanel _alertPanel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Opens the change-password dialog on release over the collider.
	/// </summary>
	void OnMouseUpAsButton() {
		_alertPanel.showChangePassword();
	}
}
