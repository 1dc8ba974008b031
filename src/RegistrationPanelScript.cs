/*
 * Runs a sign-up form. Four IMGUI text fields are laid over sprite placeholders, the input is
 * checked, and a headshot PNG is posted with the account details to the server's Upload.php. Start
 * and Update turn each placeholder's world bounds into a screen rectangle, which OnGUI uses to
 * draw the matching field and to toggle its watermark. SendRegistration validates the input and
 * starts UploadPNG, which reads the JSON reply, turns failures into alerts, and on success hides
 * the panel and asks the Photon client to log in. OnEnable and OnDisable tie the client event
 * subscriptions to the panel's active state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class RegistrationPanelScript : MonoBehaviour
{
	public AlertPanel _alertPanel;

	public GameObject _emailField;
	public GameObject _emailWaterMark;
	public GameObject _passwordField;
	public GameObject _passwordWaterMark;
	public GameObject _password2Field;
	public GameObject _password2WaterMark;
	public GameObject _aliasField;
	public GameObject _aliasWaterMark;
	public GUIStyle textFieldStyle;

	private Vector3 emailPos;
	private Vector2 emailSize;

	private Vector3 passwordPos;
	private Vector2 passwordSize;

	private Vector3 password2Pos;
	private Vector2 password2Size;

	private Vector3 aliasPos;
	private Vector2 aliasSize;

	public HeadshotImageScript _headshotImageScript;
	public Big2PhotonClient _photonClient;

	/// <summary>
	/// Keys of the JSON object the upload endpoint returns; sqlcode is read only when errorcode is
	/// 5.
	/// </summary>
	private const string REGISTRATION_RESULT_KEY = "result";
	private const string REGISTRATION_ERRORCODE_KEY = "errorcode";
	private const string REGISTRATION_SQLCODE_KEY = "sqlcode";
	private const string REGISTRATION_ERRORMESSAGE_KEY = "errormessage";

	/// <summary>
	/// _default is the value OnGUI puts into an empty unfocused field, and clears when that field
	/// gains focus.
	/// </summary>
	private string _default = string.Empty;

	private string _player_email = string.Empty;
	private string _player_password = string.Empty;
	private string _player_password2 = string.Empty;
	private string _player_alias = string.Empty;
	private float _textPadding = 0.1f;

	private string screenShotURL = string.Empty;

	void Start ()
	{
		// Built in Start, so the singleton's ServerIP must be set before this panel first becomes
		// active.
		screenShotURL = "https://" + Big2PhotonClient.Instance().ServerIP + "/Upload.php";

		// Screen y grows upward. The top-left world corner (min.x, max.y) gives emailPos, and the
		// height is emailPos.y minus the bottom-right corner's y; screen corners at (100, 500) and
		// (300, 440) give a size of (200, 60).
		SpriteRenderer rend = (SpriteRenderer)_emailField.GetComponent ("Renderer");
		Bounds bounds = rend.bounds;
		emailPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.min.x, bounds.max.y));
		Vector3 emailMaxPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.max.x, bounds.min.y)); 
		emailSize = new Vector2 (emailMaxPos.x - emailPos.x, emailPos.y - emailMaxPos.y);

		rend = (SpriteRenderer)_passwordField.GetComponent ("Renderer");
		bounds = rend.bounds;
		passwordPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.min.x, bounds.max.y));
		Vector3 passwordMaxPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.max.x, bounds.min.y)); 
		passwordSize = new Vector2 (passwordMaxPos.x - passwordPos.x, passwordPos.y - passwordMaxPos.y);

		rend = (SpriteRenderer)_password2Field.GetComponent ("Renderer");
		bounds = rend.bounds;
		password2Pos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.min.x, bounds.max.y));
		Vector3 password2MaxPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.max.x, bounds.min.y)); 
		password2Size = new Vector2 (password2MaxPos.x - password2Pos.x, password2Pos.y - password2MaxPos.y);

		rend = (SpriteRenderer)_aliasField.GetComponent ("Renderer");
		bounds = rend.bounds;
		aliasPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.min.x, bounds.max.y));
		Vector3 aliasMaxPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.max.x, bounds.min.y)); 
		aliasSize = new Vector2 (aliasMaxPos.x - aliasPos.x, aliasPos.y - aliasMaxPos.y);
	}

	/// <summary>
	/// Recomputes every rectangle each frame, now with _textPadding on the left edge, so the fields
	/// follow their sprites if they move or the panel animates.
	/// </summary>
	void Update ()
	{
		SpriteRenderer rend = (SpriteRenderer)_emailField.GetComponent ("Renderer");
		Bounds bounds = rend.bounds;
		emailPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.min.x + _textPadding, bounds.max.y));
		Vector3 emailMaxPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.max.x, bounds.min.y)); 
		emailSize = new Vector2 (emailMaxPos.x - emailPos.x, emailPos.y - emailMaxPos.y);

		rend = (SpriteRenderer)_passwordField.GetComponent ("Renderer");
		bounds = rend.bounds;
		passwordPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.min.x + _textPadding, bounds.max.y));
		Vector3 passwordMaxPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.max.x, bounds.min.y)); 
		passwordSize = new Vector2 (passwordMaxPos.x - passwordPos.x, passwordPos.y - passwordMaxPos.y);

		rend = (SpriteRenderer)_password2Field.GetComponent ("Renderer");
		bounds = rend.bounds;
		password2Pos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.min.x + _textPadding, bounds.max.y));
		Vector3 password2MaxPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.max.x, bounds.min.y)); 
		password2Size = new Vector2 (password2MaxPos.x - password2Pos.x, password2Pos.y - password2MaxPos.y);

		rend = (SpriteRenderer)_aliasField.GetComponent ("Renderer");
		bounds = rend.bounds;
		aliasPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.min.x + _textPadding, bounds.max.y));
		Vector3 aliasMaxPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.max.x, bounds.min.y)); 
		aliasSize = new Vector2 (aliasMaxPos.x - aliasPos.x, aliasPos.y - aliasMaxPos.y);
	}

	/// <summary>
	/// Adding here and removing in OnDisable keeps one pair of handlers attached only while active;
	/// removing with a new delegate works because C# delegates compare equal by target and method.
	/// </summary>
	void OnEnable ()
	{
		_photonClient._stateChangeHandler += new StateChangeHandler (ClientStateChange);
		_photonClient._operationHandler += new OperationHandler (OperationHandler);
	}

	void OnDisable ()
	{
		_photonClient._stateChangeHandler -= new StateChangeHandler (ClientStateChange);
		_photonClient._operationHandler -= new OperationHandler (OperationHandler);
	}

	void OnGUI ()
	{
		// While an alert or the photo view is up, no field is drawn or takes input, but the typed
		// values are kept.
		if (!_alertPanel.isAlertShowing () && !_alertPanel.isTakePictureShowing ()) {
			GUI.skin.settings.cursorColor = Color.black;

			// These control names are what GUI.GetNameOfFocusedControl returns below, so the
			// strings must match. Each field takes at most 40 characters, and newlines are
			// stripped after every edit.
			GUI.SetNextControlName ("player_alias");
			// IMGUI measures y from the top, so the screen y is flipped against
			// Camera.main.pixelHeight; with a 1080-pixel camera and an aliasPos.y of 500, the
			// field's top is at 580.
			_player_alias = GUI.TextField (new Rect (aliasPos.x, Camera.main.pixelHeight - aliasPos.y, aliasSize.x, aliasSize.y), _player_alias, 40, textFieldStyle);
			_player_alias = _player_alias.Replace ("\n", string.Empty);

			GUI.SetNextControlName ("player_email");
			_player_email = GUI.TextField (new Rect (emailPos.x, Camera.main.pixelHeight - emailPos.y, emailSize.x, emailSize.y), _player_email, 40, textFieldStyle);
			_player_email = _player_email.Replace ("\n", string.Empty);

			GUI.SetNextControlName ("player_password");
			_player_password = GUI.PasswordField (new Rect (passwordPos.x, Camera.main.pixelHeight - passwordPos.y, passwordSize.x, passwordSize.y), _player_password, '*', 40, textFieldStyle);
			_player_password = _player_password.Replace ("\n", string.Empty);

			GUI.SetNextControlName ("player_password2");
			_player_password2 = GUI.PasswordField (new Rect (password2Pos.x, Camera.main.pixelHeight - password2Pos.y, password2Size.x, password2Size.y), _player_password2, '*', 40, textFieldStyle);
			_player_password2 = _player_password2.Replace ("\n", string.Empty);

			// Focus is checked only on Repaint events. A focused field hides its watermark and
			// clears a value equal to _default; an unfocused empty field is set to _default and
			// shows its watermark.
			if (Event.current.type == EventType.Repaint) {
				if (GUI.GetNameOfFocusedControl () == "player_email") {
					if (_player_email == _default) {
						_player_email = string.Empty;
					}
					_emailWaterMark.SetActive (false);
				} else {
					if (_player_email == string.Empty) {
						_player_email = _default;
					}
					_emailWaterMark.SetActive (true);
				}

				if (GUI.GetNameOfFocusedControl () == "player_password") {
					if (_player_password == _default) {
						_player_password = string.Empty;
					}
					_passwordWaterMark.SetActive (false);
				} else {
					if (_player_password == string.Empty) {
						_player_password = _default;
					}
					_passwordWaterMark.SetActive (true);
				}

				if (GUI.GetNameOfFocusedControl () == "player_password2") {
					if (_player_password2 == _default) {
						_player_password2 = string.Empty;
					}
					_password2WaterMark.SetActive (false);
				} else {
					if (_player_password2 == string.Empty) {
						_player_password2 = _default;
					}
					_password2WaterMark.SetActive (true);
				}

				if (GUI.GetNameOfFocusedControl () == "player_alias") {
					if (_player_alias == _default) {
						_player_alias = string.Empty;
					}
					_aliasWaterMark.SetActive (false);
				} else {
					if (_player_alias == string.Empty) {
						_player_alias = _default;
					}
					_aliasWaterMark.SetActive (true);
				}
			}

			// An unfocused field that holds text hides its watermark again, so a watermark stays
			// visible only for an unfocused, empty field.
			if (Event.current.type == EventType.Repaint) {
				if (GUI.GetNameOfFocusedControl () != "player_email" && _player_email != string.Empty) {
					_emailWaterMark.SetActive (false);
				}
				if (GUI.GetNameOfFocusedControl () != "player_password" && _player_password != string.Empty) {
					_passwordWaterMark.SetActive (false);
				}
				if (GUI.GetNameOfFocusedControl () != "player_password2" && _player_password2 != string.Empty) {
					_password2WaterMark.SetActive (false);
				}
				if (GUI.GetNameOfFocusedControl () != "player_alias" && _player_alias != string.Empty) {
					_aliasWaterMark.SetActive (false);
				}
			}
		}
	}

	public void ClientStateChange (Big2PhotonClient.Big2ClientState state)
	{
		Debug.Log ("client state chagned " + state);

		switch (state) {
		case Big2PhotonClient.Big2ClientState.Disconnected:
			break;

		case Big2PhotonClient.Big2ClientState.Disconnecting:
			break;

		case Big2PhotonClient.Big2ClientState.EnteringTable:
			break;

		case Big2PhotonClient.Big2ClientState.InTable:
			break;

		case Big2PhotonClient.Big2ClientState.LoggedIn:
			break;

		case Big2PhotonClient.Big2ClientState.LoggingOut:
			break;

		default:
			break;
		}
	}

	public void OperationHandler (ExitGames.Client.Photon.OperationResponse response)
	{
		byte opCode = response.OperationCode;

		switch (opCode) {
		case (byte)Big2Enum.Big2OpCode.LoginOp: {
				Debug.Log ("LoginPanelScript operation handler " + response);
			}
			break;
		}
	}

	/// <summary>
	/// The first failed check shows its alert and returns, so one press raises at most one alert;
	/// the headshot check happens later, inside UploadPNG.
	/// </summary>
	public void SendRegistration ()
	{
		if (!HelperScript.IsEmail (_player_email)) {
			_alertPanel.addAlert ("Alert.InvalidEmail", "Alert.PleaseReenterYourEmail", new string[] { "Alert.OK" });
			return;
		}

		if (!_player_password.Equals (_player_password2)) {
			_alertPanel.addAlert ("Alert.PasswordDontMatch", "Alert.PleaseReenterYourPasswords", new string[] { "Alert.OK" });
			return;
		}

		if (HelperScript.ContainsProfanity (_player_alias)) {
			_alertPanel.addAlert ("Alert.AliasContainsProfanity", "Alert.PleaseChangeYourAlias", new string[] { "Alert.OK" });
			return;
		}

		StartCoroutine (UploadPNG ());
	}

	/// <summary>
	/// Without a headshot it alerts and ends without sending anything. Otherwise it posts the
	/// lower-cased email as username, the HelperScript.md5 result of the password, the alias and
	/// the PNG bytes.
	/// </summary>
	IEnumerator UploadPNG ()
	{
		if (!_headshotImageScript._isHeadshotSet) {
			_alertPanel.addAlert ("Alert.ImageMissing", "Alert.PleaseTakeAPhoto", new string[] { "Alert.OK" });
		} else {
			_alertPanel.showSpinner ();

			Texture2D tex = _headshotImageScript.GetHeadshotTexture2D ();

			byte[] bytes = tex.EncodeToPNG ();
			WWWForm form = new WWWForm ();
			form.AddField ("username", _player_email.ToLower ());
			form.AddField ("password", HelperScript.md5 (_player_password));
			form.AddField ("alias", _player_alias);
			form.AddBinaryData ("file", bytes, "headshot.png", "image/png");

			WWW w = new WWW (screenShotURL, form);
			// The coroutine resumes once the request completes; the spinner is hidden before any
			// branch, so no reply or error leaves it showing.
			yield return w;

			_alertPanel.hideSpinner ();

			// A non-empty w.error means the request itself failed; its raw text becomes the alert
			// body and no JSON is parsed.
			if (!String.IsNullOrEmpty (w.error)) {
				print (w.error);
				_alertPanel.addAlert ("Alert.RegistrationError", w.error, new string[] { "Alert.OK" });
			} else {
				string json = w.text;
				IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize (json);
				// MiniJSON returns whole numbers as long, hence the unboxing cast; the reply must
				// be an object with an integer result, and 1 means success.
				int result = Convert.ToInt32 ((long)dict [REGISTRATION_RESULT_KEY]);

				if (result == 1) {
					_alertPanel.addAlert ("Alert.RegistrationSuccessful", "Alert.PleaseActivateYourAccount", new string[] { "Alert.OK" });
					// Deactivating runs OnDisable at once, so this panel's handlers are removed
					// before Login is called. Login gets the same lower-cased email and the typed
					// password.
					this.gameObject.SetActive (false);

					_photonClient.Login (_player_email.ToLower (), _player_password);
				} else {
					int errorcode = Convert.ToInt32 ((long)dict [REGISTRATION_ERRORCODE_KEY]);
					string errormessage = (string)dict [REGISTRATION_ERRORMESSAGE_KEY];
					Debug.Log ("errorcode = " + errorcode);
					Debug.Log ("errormessage = " + errormessage);

					// For code 5, the last space-separated word of errormessage names the
					// conflicting key: a word containing 'email' in quotes gives the email alert,
					// one containing 'username' in quotes gives the alias alert, and anything else
					// is shown as received.
					if (errorcode == 5) {
						string sqlcode = (string)dict [REGISTRATION_SQLCODE_KEY];
						Debug.Log ("sqlcode = " + sqlcode);

						string[] tokens = errormessage.Split (' ');
						string targetKey = tokens [tokens.Length - 1];

						if (targetKey.Contains ("\'email\'")) {
							_alertPanel.addAlert ("Alert.RegistrationError", "Alert.EmailAlreadyRegistered", new string[] { "Alert.OK" });
						} else if (targetKey.Contains ("\'username\'")) {
							_alertPanel.addAlert ("Alert.RegistrationError", "Alert.AliasAlreadyTaken", new string[] { "Alert.OK" });
						} else {
							_alertPanel.addAlert ("Alert.RegistrationError", errormessage, new string[] { "Alert.OK" });
						}
					} else if (errorcode == 6) {
						// Code 6 gets a fixed database message; every other code shows the
						// server's errormessage.
						_alertPanel.addAlert ("Alert.RegistrationError", "Alert.ProblemConnectingToDatabase", new string[] { "Alert.OK" });
					} else {
						_alertPanel.addAlert ("Alert.RegistrationError", errormessage, new string[] { "Alert.OK" });
					}
				}
			}
		}
	}
    
	public void DismissRegistrationView ()
	{
		this.gameObject.SetActive (false);
	}
}
