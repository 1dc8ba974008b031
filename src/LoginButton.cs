using UnityEngine;

public class LoginButton : MonoBehaviour {

	public LoginPanelScript _loginPanel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown()
	{
		
	}
	
	
	/// <summary>
	/// Fires only when the press and release both land on this collider.
	/// </summary>
	void OnMouseUpAsButton()
	{
		Debug.Log(AlertPanel.Instance());
		_loginPanel.SendLogin();
	}

}
