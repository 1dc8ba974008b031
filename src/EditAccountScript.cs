using UnityEngine;

public class EditAccountScript : MonoBehaviour {
	public AlertPanel _alertPanel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Opens the account editing dialog on release over the collider.
	/// </summary>
	void OnMouseUpAsButton() {
		_alertPanel.showEditAccounts();
	}
}
