/*
 * Lets the player request a password reset by drawing an IMGUI email field over a world-space
 * sprite, validating the text, and posting it to the server's ForgotPassword.php. Start builds the
 * URL from the Big2PhotonClient server address. Update keeps the field's screen rectangle aligned
 * with the sprite every frame. The JSON reply decides the outcome: success closes the panel and
 * reactivates _calledFrom, and failure shows the server's error message.
 */
using UnityEngine;
using System.Collections;

public class ForgotPasswordPanelScript : MonoBehaviour {

	public AlertPanel _alertPanel;
	public GameObject _emailField;
	public GameObject _emailWaterMark;

	public GUIStyle textFieldStyle;
	Vector3 emailPos;
	Vector2 emailSize;

	public Big2PhotonClient _photonClient;

	/// <summary>
	/// Keys read from the JSON reply. The sqlcode key is declared but never read here.
	/// </summary>
	const string FORGOT_RESULT_KEY = "result";
	const string FORGOT_ERRORCODE_KEY = "errorcode";
	const string FORGOT_SQLCODE_KEY = "sqlcode";
	const string FORGOT_ERRORMESSAGE_KEY = "errormessage";

	/// <summary>
	/// Panel that opened this one. Both the success path and DismissForgotPasswordView reactivate
	/// it as this panel hides.
	/// </summary>
	public GameObject _calledFrom;
	string _player_email = string.Empty;
	string _default = string.Empty;

	/// <summary>
	/// World-space inset added to the sprite's left edge in Update, so the text starts a little
	/// inside the drawn box.
	/// </summary>
	float _emailPadding = 0.1f;



	/// <summary>
	/// Replaced in Start by an https URL built from the client's ServerIP, so this initial value is
	/// never used for a request.
	/// </summary>
	string forgotPasswordURL = "http://203.0.113.10/ForgotPassword.php";


	// Use this for initialization
	void Start () {

		forgotPasswordURL = "https://" + Big2PhotonClient.Instance ().ServerIP + "/ForgotPassword.php";

		_emailWaterMark.SetActive(true);

		// convert world dimensions into screen points
		Bounds bounds = _emailField.GetComponent<Renderer>().bounds;
		// Screen space has y pointing up. The top-left corner is therefore (min.x, max.y) and the
		// bottom-right is (max.x, min.y), which makes the height pos.y - max.y. For example, 400 -
		// 360 gives a field 40 pixels tall.
		emailPos = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y));
		Vector3 max = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y));
		emailSize = new Vector2(max.x - emailPos.x, emailPos.y - max.y);

	}
	
	// Update is called once per frame
	void Update () {

		Bounds bounds = _emailField.GetComponent<Renderer>().bounds;
		emailPos = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x + _emailPadding, bounds.max.y));
		Vector3 max = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y));
		emailSize = new Vector2(max.x - emailPos.x, emailPos.y - max.y);

	}

	void OnGUI(){

		// The field is not drawn at all while an alert is showing, so it cannot take input behind
		// the dialog.
		if(_alertPanel.isAlertShowing() == false){
			GUI.skin.settings.cursorColor = Color.black; 
		
			GUI.SetNextControlName ("player_email");
			//input text's y position must be flipped since IMGUI uses a different space
			_player_email = GUI.TextField(new Rect(emailPos.x, Camera.main.pixelHeight-emailPos.y, 
			                                       emailSize.x, emailSize.y), _player_email, 40, textFieldStyle);
		}



		// Together with the check below, the watermark ends up visible only while the field is
		// unfocused and its text is empty.
		if (Event.current.type == EventType.Repaint) {
			if(GUI.GetNameOfFocusedControl() == "player_email"){
				if ( _player_email == _default ) {
					_player_email = string.Empty;
				}
				_emailWaterMark.SetActive(false);
			}
			else {
				if ( _player_email == string.Empty ) {
					_player_email = _default;
				}
				_emailWaterMark.SetActive(true);
			}
		}

		if (Event.current.type == EventType.Repaint && GUI.GetNameOfFocusedControl() != "player_email" && _player_email != string.Empty) { 
			_emailWaterMark.SetActive(false);
		}

	}

	
	public void SendForgotPassword(){

		// An address that fails the check raises an alert and sends no request.
		if (!HelperScript.IsEmail (_player_email)) {
			_alertPanel.addAlert("Alert.InvalidEmail", "Alert.PleaseReenterYourEmail", new string[] {"Alert.OK"});
			return;
		}

		StartCoroutine(UploadForgotPassword());
	}
	
	
	/// <summary>
	/// The spinner is shown before the POST and hidden once it completes, whether the request
	/// succeeded or failed.
	/// </summary>
	IEnumerator UploadForgotPassword(){

		_alertPanel.showSpinner ();
		
		WWWForm form = new WWWForm();
		form.AddField("email", _player_email);
		
		
		WWW w = new WWW(forgotPasswordURL, form);
		yield return w;
	
		_alertPanel.hideSpinner ();

		// A transport-level error shows the error text directly and skips JSON parsing.
		if (!string.IsNullOrEmpty(w.error)) {
			print(w.error);
			_alertPanel.addAlert("Alert.ResetPasswordError", w.error, new string[] {"Alert.OK"});     	
		}
		else {
			print("Finished Uploading Screenshot " + w.text);
			
			// parse the JSON response
			string jsonString = w.text;
			System.Collections.IDictionary dict = MiniJSON.Json.Deserialize(jsonString) as System.Collections.IDictionary;
			
			// The unboxing cast requires the stored value to be a boxed Int64 exactly. Only a
			// result of 1 counts as success.
			int result = System.Convert.ToInt32((System.Int64) dict[FORGOT_RESULT_KEY]);
			if ( result == 1 ) {
				// The panel is hidden before the alert is queued and the caller's panel is
				// restored afterwards. This is the same hand-back that DismissForgotPasswordView
				// does.
				this.gameObject.SetActive(false);
				_alertPanel.addAlert ("Alert.PasswordHasBeenReset", "Alert.CheckEmailToFindTempPassword", new string[]{"Alert.OK"});
				_calledFrom.SetActive(true);
			}
			else {
				int errorcode = System.Convert.ToInt32((System.Int64) dict[FORGOT_ERRORCODE_KEY]);
				string errormessage = (string) dict[FORGOT_ERRORMESSAGE_KEY];
				    
				Debug.Log("errorcode = " + errorcode	);
				Debug.Log("errormessage = " + errormessage	);
				    
	    		_alertPanel.addAlert("Alert.PasswordResetError", errormessage, new string[] {"Alert.OK"});     	
			}

	    }

		
	}

	public void DismissForgotPasswordView()
	{
		this.gameObject.SetActive(false);
		_calledFrom.SetActive(true);
	}
}
