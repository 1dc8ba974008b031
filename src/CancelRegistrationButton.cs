/*
 * On click, closes the registration panel, resets its headshot to the default texture and clears
 * its headshot flag, shows the anonymous info object and turns off the optional _wctLive object.
 * If the panel was opened from the title screen, it returns to the title login and clears
 * _fromTitleScreen, so that return happens once.
 */
using UnityEngine;

public class CancelRegistrationButton : MonoBehaviour
{
	public RegistrationPanelScript _registrationPanel;
	public GameObject _wctLive;
	public Texture2D _defaultTexture;
	public MeshRenderer _HeadShotShader;
	public bool _fromTitleScreen;
	public GameObject _tsLogin; //title screen login screen
	public GameObject _AnonInfoToShow;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void OnMouseUpAsButton ()
	{
		_AnonInfoToShow.gameObject.SetActive (true);
		_registrationPanel.DismissRegistrationView ();
		if (_wctLive) {
			_wctLive.SetActive(false);
		}
		_HeadShotShader.material.mainTexture = _defaultTexture;
		_registrationPanel._headshotImageScript._isHeadshotSet = false;
		if (_fromTitleScreen) {
			_tsLogin.gameObject.SetActive (true);
			_fromTitleScreen = false;
		}
	}
}
