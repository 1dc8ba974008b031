/*
 * Shows an IMGUI text field laid over a sprite so the user can type an activation code, then posts
 * that code with the user id to the server's Activate.php and reports the outcome through the
 * AlertPanel. Each frame, Update recomputes the field's screen rectangle from the sprite bounds,
 * and OnGUI draws the field there unless an alert is showing. SendActivate, called from a button,
 * validates the code and only then starts the upload coroutine. A result of 1 hides this panel and
 * the activate button and marks the client as activated.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System;


public class ActivationPanelScript : MonoBehaviour
{
	public AlertPanel _alertPanel;
	public GameObject _activateionCodeField, _codeWaterMark, _activationButton;
	public GUIStyle textFieldStyle;
	private Vector3 codePos; private Vector2 codeSize;
	private float _textPadding = 0.1f;

	private string _activation_code=string.Empty;
	private string _default = string.Empty;

	public Big2PhotonClient _photonClient;

	private string activateURL="http://203.0.113.10/Upload.php";

	// Use this for initialization
	void Start ()
	{
		// Start replaces the field's initial value with an https address built from the client
		// singleton's ServerIP.
		activateURL="https://"+Big2PhotonClient.Instance().ServerIP+"/Activate.php";

		//定位输入框 设置输入框的范围
		SpriteRenderer sr = (SpriteRenderer)_activateionCodeField.GetComponent<Renderer> ();
		Bounds b = sr.bounds;
		// Screen points have a bottom-left origin, so width is the x difference and height is the
		// top y minus the bottom y; for example, top-left (100,400) and bottom-right (300,360)
		// give a 200 by 40 field.
		codePos = Camera.main.WorldToScreenPoint (new Vector3 (b.min.x, b.max.y));
		Vector3 pos2 = Camera.main.WorldToScreenPoint (new Vector3 (b.max.x, b.min.y));
		codeSize = new Vector2 (pos2.x - codePos.x, codePos.y - pos2.y);
	}

	void Update()
	{
		//定位输入框 设置输入框的范围
		SpriteRenderer sr = (SpriteRenderer)_activateionCodeField.GetComponent<Renderer> ();
		Bounds b = sr.bounds;
		// This runs every frame so the field follows sprite or camera movement, and the left edge
		// is shifted right by _textPadding world units.
		codePos = Camera.main.WorldToScreenPoint (new Vector3 (b.min.x + _textPadding, b.max.y));
		Vector3 pos2 = Camera.main.WorldToScreenPoint (new Vector3 (b.max.x, b.min.y));
		codeSize = new Vector2 (pos2.x - codePos.x, codePos.y - pos2.y);
	}

	void OnGUI ()
	{
		if (_alertPanel.isAlertShowing() == false) {
			GUI.skin.settings.cursorColor = Color.black;
			GUI.SetNextControlName ("activation_code");
			// GUI rectangles count y from the top, so the screen y is flipped against the camera
			// pixel height, and input is capped at 40 characters.
			_activation_code = GUI.TextField (new Rect (codePos.x, Camera.main.pixelHeight - codePos.y, codeSize.x, codeSize.y), _activation_code, 40, textFieldStyle);
			if (Event.current.type == EventType.Repaint) {
				if (GUI.GetNameOfFocusedControl () == "activation_code") {
					// While the field is focused, placeholder text equal to _default is cleared
					// and the watermark is hidden; when it is unfocused and empty, _default is
					// restored and the watermark is shown.
					if (_activation_code == _default)
						_activation_code = string.Empty;
					_codeWaterMark.SetActive (false);
				} else {
					if (_activation_code == string.Empty) {
						_activation_code = _default;
						
					}
					_codeWaterMark.SetActive (true);
				}} 
			// On repaint, unfocused text that is not empty hides the watermark again, overriding
			// the branch above.
			if (Event.current.type == EventType.Repaint && GUI.GetNameOfFocusedControl () != "activation_code") {
				if (_activation_code != string.Empty) {
					_codeWaterMark.SetActive (false);
				}
			}
		}
	}

	public void SendActivate()
	{
		// An invalid code raises an alert and never reaches the server.
		if (!HelperScript.IsActivationCode(_activation_code))
		{
			_alertPanel.addAlert("Alert.InvalidActivationCode", "Alert.EnterActivationMessage", "Alert.OK");
			return ;
		}
		StartCoroutine (this.UploadActivation ());
	}
	
	private const string ACTIVATION_RESULT_KEY = "result";
	private const string ACTIVATION_ERRORCODE_KEY = "errorcode";
	private const string ACTIVATION_ERRORMESSAGE_KEY = "errormessage";
	
	IEnumerator UploadActivation()
	{
		_alertPanel.showSpinner ();
		WWWForm form = new WWWForm ();
		form.AddField ("userid", _photonClient._uid);
		form.AddField ("activationcode", _activation_code);

		WWW w=new WWW(activateURL,form);
		yield return w;

		_alertPanel.hideSpinner ();

		if (!string.IsNullOrEmpty (w.error)) {
			print (w.error);
			_alertPanel.addAlert("Alert.ActivationError", w.error, "Alert.OK");
		} else {
			string json=w.text;
			var data = (IDictionary) Json.Deserialize (json);
			// The cast to long relies on the JSON parser returning whole numbers as long, and a
			// missing result field throws here.
			int returnResult = Convert.ToInt32 ((long)data [ACTIVATION_RESULT_KEY]);
			if (returnResult == 1) {
				//Activation Success, refresh UI
				this.gameObject.SetActive (false);
				_alertPanel.addAlert("Alert.AccountActivated", string.Empty, "Alert.OK");
				
				_activationButton.SetActive(false);
				_photonClient._activated = true;
				
			} else {
				// Any result other than 1 counts as failure, and the server's errormessage is
				// shown to the user.
				int errorCode = Convert.ToInt32 ((long)data [ACTIVATION_ERRORCODE_KEY]);
				string errorMessage = (string)data [ACTIVATION_ERRORMESSAGE_KEY];
				Debug.Log ("errorcode = " + errorCode);
				Debug.Log ("errormessage = " + errorMessage);
				_alertPanel.addAlert("Alert.ActivationError", errorMessage, "Alert.OK");
			}
		}
	}

	public void DismissActivationView()
	{
		gameObject.SetActive (false);
	}

}
