using UnityEngine;

/// <summary>
/// Closes the edit-account panel and stops the camera preview object if one is set.
/// </summary>
public class CancelEditAccountScript : MonoBehaviour
{
	public EditAccountPanelScript _editAccountPanel;
	public GameObject _wctLive;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnMouseUpAsButton ()
	{
		_editAccountPanel.DismissEditAccountView ();
		if (_wctLive) {
			_wctLive.SetActive(false);
		}
	}
}
