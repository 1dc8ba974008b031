/*
 * Runs a change-password panel with three masked IMGUI fields drawn over sprite placeholders: the
 * new password, its repeat and the current password. It posts the change to the game server. Start
 * and Update turn each placeholder sprite's world bounds into a screen rectangle. OnGUI reads
 * these rectangles on every GUI event to place the fields and to switch each field's watermark
 * object by focus and content. SendChangePassword checks the input and starts the
 * UploadChangePassword coroutine. That coroutine sends MD5 hashes of both passwords with the
 * Photon client's user id and reports the JSON reply through the shared AlertPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class ChangePasswordPanelScript : MonoBehaviour
{

    /// <summary>
    /// Shared alert view. OnGUI stops drawing the fields while it shows an alert, and every check
    /// failure or server result is reported through it.
    /// </summary>
    public AlertPanel _alertPanel;

    /// <summary>
    /// Placeholder sprites whose bounds set where each field is drawn. The matching watermark
    /// objects are switched on and off by OnGUI.
    /// </summary>
    public GameObject _passwordField;
    public GameObject _passcodeWaterMark;
    public GameObject _password2Field;
    public GameObject _passcode2WaterMark;
    public GameObject _oldPasswordField;
    public GameObject _oldpasscodeWaterMark;

    public GUIStyle textFieldStyle;

    /// <summary>
    /// Top-left corner in screen pixels (origin bottom-left) and width/height of each field. Start
    /// sets them, Update rewrites them every frame and OnGUI reads them.
    /// </summary>
    Vector3 passwordPos;
    Vector2 passwordSize;

    Vector3 password2Pos;
    Vector2 password2Size;        

    Vector3 oldPasswordPos;
    Vector2 oldPasswordSize;        

    /// <summary>
    /// Current text of the three fields. OnGUI writes these back from the GUI controls on each
    /// event while no alert shows.
    /// </summary>
    private string _player_password = string.Empty;
    private string _player_password2 = string.Empty;
    private string _player_oldpassword = string.Empty;
    /// <summary>
    /// Value a field takes when it is left empty and unfocused, and the value it is cleared from
    /// when it gains focus.
    /// </summary>
    private string _default = string.Empty;
    /// <summary>
    /// World units added to each sprite's left edge in Update, so text starts just inside the
    /// placeholder. Start uses no padding.
    /// </summary>
    private float _textPadding = 0.1f;

    public Big2PhotonClient _photonClient;

    /// <summary>
    /// Only a starting value. Start replaces it with an https address built from the Photon
    /// client's server IP before any upload can run.
    /// </summary>
    string changePasswordURL = "http://203.0.113.10/ChangePassword.php";
    /// <summary>
    /// Keys read from the server's JSON reply. A result of 1 means success.
    /// </summary>
    private const string PASSWORD_RESULT_KEY = "result";
    private const string PASSWORD_ERRORCODE_KEY = "errorcode";
    private const string PASSWORD_SQLCODE_KEY = "sqlcode";
    private const string PASSWORD_ERRORMESSAGE_KEY = "errormessage";

    // Use this for initialization
    void Start()
    {
        //Set Server URL
        changePasswordURL = "https://" + Big2PhotonClient.Instance().ServerIP + "/ChangePassword.php";

        // The top-left and bottom-right bound corners go through WorldToScreenPoint, whose y grows
        // upward. Width is right minus left and height is top minus bottom, so corners at
        // (100,500) and (300,460) give a size of (200,40).
        SpriteRenderer sprite = _passwordField.GetComponent<SpriteRenderer>();   
        Bounds bounds = sprite.bounds;
        passwordPos = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y));                        
        Vector3 bottomRight = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y));
        passwordSize = new Vector2(bottomRight.x - passwordPos.x, passwordPos.y - bottomRight.y);

        SpriteRenderer sprite2 = _password2Field.GetComponent<SpriteRenderer>();   
        Bounds bounds2 = sprite2.bounds;
        password2Pos = Camera.main.WorldToScreenPoint(new Vector3(bounds2.min.x, bounds2.max.y));                        
        Vector3 bottomRight2 = Camera.main.WorldToScreenPoint(new Vector3(bounds2.max.x, bounds2.min.y));
        password2Size = new Vector2(bottomRight2.x - password2Pos.x, password2Pos.y - bottomRight2.y);   

        SpriteRenderer sprite3 = _oldPasswordField.GetComponent<SpriteRenderer>();   
        Bounds bounds3 = sprite3.bounds;
        oldPasswordPos = Camera.main.WorldToScreenPoint(new Vector3(bounds3.min.x, bounds3.max.y));                        
        Vector3 bottomRight3 = Camera.main.WorldToScreenPoint(new Vector3(bounds3.max.x, bounds3.min.y));
        oldPasswordSize = new Vector2(bottomRight3.x - oldPasswordPos.x, oldPasswordPos.y - bottomRight3.y);        
    }

    /// <summary>
    /// Recomputes all three rectangles every frame with the padded left edge, so the fields follow
    /// the sprites when they or the camera move. OnGUI always uses the latest values.
    /// </summary>
    void Update()
    {
        SpriteRenderer sprite = _passwordField.GetComponent<SpriteRenderer>();   
        Bounds bounds = sprite.bounds;
        passwordPos = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x + _textPadding, bounds.max.y));                        
        Vector3 bottomRight = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y));
        passwordSize = new Vector2(bottomRight.x - passwordPos.x, passwordPos.y - bottomRight.y);

        SpriteRenderer sprite2 = _password2Field.GetComponent<SpriteRenderer>();   
        Bounds bounds2 = sprite2.bounds;
        password2Pos = Camera.main.WorldToScreenPoint(new Vector3(bounds2.min.x + _textPadding, bounds2.max.y));                        
        Vector3 bottomRight2 = Camera.main.WorldToScreenPoint(new Vector3(bounds2.max.x, bounds2.min.y));
        password2Size = new Vector2(bottomRight2.x - password2Pos.x, password2Pos.y - bottomRight2.y);

        SpriteRenderer sprite3 = _oldPasswordField.GetComponent<SpriteRenderer>();   
        Bounds bounds3 = sprite3.bounds;
        oldPasswordPos = Camera.main.WorldToScreenPoint(new Vector3(bounds3.min.x + _textPadding, bounds3.max.y));                        
        Vector3 bottomRight3 = Camera.main.WorldToScreenPoint(new Vector3(bounds3.max.x, bounds3.min.y));
        oldPasswordSize = new Vector2(bottomRight3.x - oldPasswordPos.x, oldPasswordPos.y - bottomRight3.y);        
    }

    /// <summary>
    /// Called for each IMGUI event. The fields are drawn and edited on every event, while watermark
    /// state changes only during repaint, once focus for the frame is known.
    /// </summary>
    void OnGUI()
    {
        // While an alert is up the fields are not drawn and take no input. Their values and the
        // watermark logic below still run.
        if (!_alertPanel.isAlertShowing())
        {
            GUI.skin.settings.cursorColor = Color.black;

            // Control names link each field to the GUI.GetNameOfFocusedControl checks below, so
            // the strings must match exactly.
            GUI.SetNextControlName("player_password");            
            // GUI rect y counts from the top, so the screen y is flipped with pixelHeight. In a
            // 768-pixel view, a top edge at y 500 puts the field at 268. Input is masked with '*'
            // and capped at 40 characters.
            _player_password = GUI.PasswordField(new Rect(passwordPos.x, Camera.main.pixelHeight - passwordPos.y, passwordSize.x, passwordSize.y), _player_password,'*', 40, textFieldStyle);

            GUI.SetNextControlName("player_password2");            
            _player_password2 = GUI.PasswordField(new Rect(password2Pos.x, Camera.main.pixelHeight - password2Pos.y, password2Size.x, password2Size.y), _player_password2,'*', 40, textFieldStyle);

            GUI.SetNextControlName("player_oldpassword");            
            _player_oldpassword = GUI.PasswordField(new Rect(oldPasswordPos.x, Camera.main.pixelHeight - oldPasswordPos.y, oldPasswordSize.x, oldPasswordSize.y), _player_oldpassword,'*', 40, textFieldStyle);
        }

        if (Event.current.type == EventType.repaint)
        {
            // When the field is focused, a value equal to _default is cleared and the watermark
            // hidden. When it is unfocused, an empty value becomes _default and the watermark is
            // shown.
            if (GUI.GetNameOfFocusedControl() == "player_password")
            {
                if (_player_password == _default)
                {
                    _player_password = string.Empty;
                } 

                _passcodeWaterMark.SetActive(false);
            }
            else
            {
                if (_player_password == string.Empty)
                {
                    _player_password = _default;
                } 

                _passcodeWaterMark.SetActive(true);
            }

            if (Event.current.type == EventType.repaint)
            {                      
                if (GUI.GetNameOfFocusedControl() == "player_password2")
                {
                    if (_player_password2 == _default)
                    {
                        _player_password2 = string.Empty;
                    } 

                    _passcode2WaterMark.SetActive(false);
                }
                else
                {
                    if (_player_password2 == string.Empty)
                    {
                        _player_password2 = _default;
                    } 

                    _passcode2WaterMark.SetActive(true);
                }                
            }

            if (Event.current.type == EventType.repaint)
            {
                
                if (GUI.GetNameOfFocusedControl() == "player_oldpassword")
                {
                    if (_player_oldpassword == _default)
                    {
                        _player_oldpassword = string.Empty;
                    } 

                    _oldpasscodeWaterMark.SetActive(false);
                }
                else
                {
                    if (_player_oldpassword == string.Empty)
                    {
                        _player_oldpassword = _default;
                    } 

                    _oldpasscodeWaterMark.SetActive(true);
                }                
            }
        }

        // After the focus pass, an unfocused field holding text hides its watermark again. This
        // leaves a watermark showing only over an unfocused field whose value is empty at this
        // point.
        if (Event.current.type == EventType.repaint && GUI.GetNameOfFocusedControl() != "player_password" &&  _player_password != string.Empty)
        {
            _passcodeWaterMark.SetActive(false);
        } 

        if (Event.current.type == EventType.repaint && GUI.GetNameOfFocusedControl() != "player_password2" &&  _player_password2 != string.Empty)
        {
            _passcode2WaterMark.SetActive(false);
        }             

        if (Event.current.type == EventType.repaint && GUI.GetNameOfFocusedControl() != "player_oldpassword" &&  _player_oldpassword != string.Empty)
        {
            _oldpasscodeWaterMark.SetActive(false);
        } 
    }

	/// <summary>
	/// Checks run before any request: the two new-password entries must be equal, then the current
	/// password must be non-empty. Each failure shows an alert and returns without contacting the
	/// server.
	/// </summary>
	public void SendChangePassword()
	{

        if (!_player_password.Equals(_player_password2))
        {
            _alertPanel.addAlert("Alert.PasswordDontMatch", "Alert.PleaseReenterNewPasswords", new string[] {"Alert.OK"});
            return;   
        }

        if (_player_oldpassword.Length <= 0)
        {
            _alertPanel.addAlert("Alert.PasswordMissing", "Alter.PleaseEnterCurrentPassword", new string[] {"Alert.OK"});
            return;   
        }

		// The request runs as a coroutine, so frames keep updating while the spinner shows.
		StartCoroutine (UploadChangePassword ());
	}

	/// <summary>
	/// Sends the change and handles the reply. The spinner is shown before the request and hidden
	/// once it finishes, whatever the outcome.
	/// </summary>
	IEnumerator UploadChangePassword()
	{
		_alertPanel.showSpinner ();

		// Both passwords are sent as MD5 hashes from HelperScript, not as typed text. The user id
		// comes from the Photon client.
		WWWForm form = new WWWForm();
		form.AddField("userid", _photonClient._uid);
        form.AddField("password", HelperScript.md5(_player_password));
        form.AddField("oldpassword", HelperScript.md5(_player_oldpassword)); 

		var w = new WWW(changePasswordURL,form);
		// Suspends the coroutine until the WWW request completes or fails.
		yield return w;

		_alertPanel.hideSpinner ();

		// A transport failure puts WWW's error text straight into the alert.
		if (!string.IsNullOrEmpty(w.error))
		{
			print(w.error);
            _alertPanel.addAlert("Alert.ChangePasswordError", w.error , new string[] {"Alert.OK"});
		}
		else 
		{
			string result = w.text;
			IDictionary dict = Json.Deserialize(result) as IDictionary;

			// A reply that is not a JSON object, or that lacks the result key, gets a generic
			// error alert and ends the coroutine.
			if (dict == null || !dict.Contains(PASSWORD_RESULT_KEY))
			{
				_alertPanel.addAlert("Alert.ChangePasswordError", string.Empty, new string[] {"Alert.OK"});
				yield break;
			}

			// Unboxing needs the stored value to be exactly a long; any other boxed type throws
			// InvalidCastException.
			int res = Convert.ToInt32((long)dict[PASSWORD_RESULT_KEY]);

			// On success the panel hides itself before the alert appears.
			// PreferenceHelper.SavePassword receives the new plain password, not its hash.
			if (res == 1){
                gameObject.SetActive(false);
                _alertPanel.addAlert("Alert.PasswordChanged", string.Empty, new string[] {"Alert.OK"});
                PreferenceHelper.SavePassword(_player_password);
            }
			else{

				// Failure replies must also carry errorcode and errormessage. The code is only
				// logged, and the message is shown in the alert.
				int errorcode = Convert.ToInt32((long)dict[PASSWORD_ERRORCODE_KEY]);
				string errormessage = (string) dict[PASSWORD_ERRORMESSAGE_KEY];

				Debug.Log ("errorcode = " + errorcode);
				Debug.Log ("errormessage = " + errormessage);

				_alertPanel.addAlert("Alert.PasswordChangeError", errormessage , new string[] {"Alert.OK"});

			}
		}
	}

	/// <summary>
	/// Closes the panel without sending. Field values are kept for the next time it opens.
	/// </summary>
	public void DismissChangePasswordView(){
        gameObject.SetActive(false);
	}
}
