using UnityEngine;

/// <summary>
/// Closes the login overlay through the shared alert panel.
/// </summary>
public class CancelLoginButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	void OnMouseUpAsButton ()
	{
		AlertPanel.Instance ().hideLoginOverlay ();
	}
}
