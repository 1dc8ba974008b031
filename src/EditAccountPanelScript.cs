/*
 * Runs an edit-account panel where the player changes their alias and can set a new password and
 * headshot, confirming with the current password. OnEnable loads the current headshot texture and
 * alias from the Photon client each time the panel opens. Start and Update turn the placeholder
 * sprites' world bounds into screen rectangles. OnGUI uses these to draw an alias text field and
 * three masked password fields and to switch their watermarks. SendUpdateAccount checks the input
 * and starts UploadPNG, which posts a form with hashed passwords and an optional PNG. On success
 * it applies the result to the Photon client and local preferences; otherwise it maps the server's
 * error code to an alert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class EditAccountPanelScript : MonoBehaviour 
{

    /// <summary>
    /// Shared alert view. OnGUI draws nothing while it shows an alert or the take-picture view.
    /// </summary>
    public AlertPanel _alertPanel;
    /// <summary>
    /// Renderer whose material receives the player's current headshot texture in OnEnable.
    /// </summary>
    public MeshRenderer _headshotRenderer;    

    /// <summary>
    /// Placeholder sprites set each field's rectangle. The matching watermark objects are switched
    /// by OnGUI from focus and content.
    /// </summary>
    public GameObject _aliasField;    
    public GameObject _aliasWaterMark;
    public GameObject _emailField;
    public GameObject _emailWaterMark;
    public GameObject _passwordField;
    public GameObject _passwordWaterMark;
    public GameObject _password2Field;
    public GameObject _password2WaterMark;
    public GameObject _oldPasswordField;
    public GameObject _oldPasswordWaterMark;

    public GUIStyle textFieldStyle;

    /// <summary>
    /// Top-left corner in screen pixels and size of each field. Start writes them once and Update
    /// rewrites them every frame.
    /// </summary>
    Vector3 aliasPos;
    Vector2 aliasSize;

    Vector3 emailPos;
    Vector2 emailSize;

    Vector3 passwordPos;
    Vector2 passwordSize;

    Vector3 password2Pos;
    Vector2 password2Size;        

    Vector3 oldPasswordPos;
    Vector2 oldPasswordSize;        

    /// <summary>
    /// Supplies the headshot flag and texture. An image is uploaded and applied only when
    /// _isHeadshotSet is true.
    /// </summary>
    public HeadshotImageScript _headshotImageScript;    
    public Big2PhotonClient _photonClient;    
  
    /// <summary>
    /// Value a field takes when left empty and unfocused, and the value it is cleared from when it
    /// gains focus.
    /// </summary>
    private string _default = string.Empty;
    /// <summary>
    /// The alias is reloaded from the Photon client in OnEnable. Password fields start empty and
    /// keep their text if the panel is closed and reopened.
    /// </summary>
    private string _player_alias = string.Empty;
    private string _player_password = string.Empty;
    private string _player_password2 = string.Empty;
    private string _player_oldpassword = string.Empty;
    
    /// <summary>
    /// World units added to each sprite's left edge in Update, so text starts just inside the
    /// placeholder.
    /// </summary>
    private float _textPadding = 0.1f;

	/// <summary>
	/// Built in Start from the Photon client's server IP; empty until then.
	/// </summary>
	string updateAccountURL = string.Empty;
    /// <summary>
    /// JSON reply keys. A result of 1 means success; otherwise errorcode and errormessage describe
    /// the failure, and sqlcode comes with error code 5.
    /// </summary>
    private const string REGISTRATION_RESULT_KEY = "result";
    private const string REGISTRATION_ERRORCODE_KEY = "errorcode";
    private const string REGISTRATION_SQLCODE_KEY = "sqlcode";
    private const string REGISTRATION_ERRORMESSAGE_KEY = "errormessage";

    // Use this for initialization
    void Start () 
    {
        //Set Server URL
        updateAccountURL = "https://" + Big2PhotonClient.Instance().ServerIP + "/UpdateAccount.php";

        // Each field's bound corners are converted to screen space. Width is right minus left and
        // height is top minus bottom in bottom-up pixels, so (120,400) and (420,360) give
        // (300,40).
        SpriteRenderer sprite = _aliasField.GetComponent<SpriteRenderer>();   
        Bounds bounds = sprite.bounds;
        aliasPos = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y));                        
        Vector3 bottomRight = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y));
        aliasSize = new Vector2(bottomRight.x - aliasPos.x, aliasPos.y - bottomRight.y);

        SpriteRenderer sprite3 = _passwordField.GetComponent<SpriteRenderer>();   
        Bounds bounds3 = sprite3.bounds;
        passwordPos = Camera.main.WorldToScreenPoint(new Vector3(bounds3.min.x, bounds3.max.y));                        
        Vector3 bottomRight3 = Camera.main.WorldToScreenPoint(new Vector3(bounds3.max.x, bounds3.min.y));
        passwordSize = new Vector2(bottomRight3.x - passwordPos.x, passwordPos.y - bottomRight3.y);

        SpriteRenderer sprite4 = _password2Field.GetComponent<SpriteRenderer>();   
        Bounds bounds4 = sprite4.bounds;
        password2Pos = Camera.main.WorldToScreenPoint(new Vector3(bounds4.min.x, bounds4.max.y));                        
        Vector3 bottomRight4 = Camera.main.WorldToScreenPoint(new Vector3(bounds4.max.x, bounds4.min.y));
        password2Size = new Vector2(bottomRight4.x - password2Pos.x, password2Pos.y - bottomRight4.y);   

        SpriteRenderer sprite5 = _oldPasswordField.GetComponent<SpriteRenderer>();   
        Bounds bounds5 = sprite5.bounds;
        oldPasswordPos = Camera.main.WorldToScreenPoint(new Vector3(bounds5.min.x, bounds5.max.y));                        
        Vector3 bottomRight5 = Camera.main.WorldToScreenPoint(new Vector3(bounds5.max.x, bounds5.min.y));
        oldPasswordSize = new Vector2(bottomRight5.x - oldPasswordPos.x, oldPasswordPos.y - bottomRight5.y);     
    }

    /// <summary>
    /// Repeats the Start conversion every frame with the left edge moved right by _textPadding.
    /// This keeps the rectangles on the sprites as they or the camera move.
    /// </summary>
    void Update()
    {
        SpriteRenderer sprite = _aliasField.GetComponent<SpriteRenderer>();   
        Bounds bounds = sprite.bounds;
        aliasPos = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x + _textPadding, bounds.max.y));                        
        Vector3 bottomRight = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y));
        aliasSize = new Vector2(bottomRight.x - aliasPos.x, aliasPos.y - bottomRight.y);
        
        SpriteRenderer sprite3 = _passwordField.GetComponent<SpriteRenderer>();   
        Bounds bounds3 = sprite3.bounds;
        passwordPos = Camera.main.WorldToScreenPoint(new Vector3(bounds3.min.x + _textPadding, bounds3.max.y));                        
        Vector3 bottomRight3 = Camera.main.WorldToScreenPoint(new Vector3(bounds3.max.x, bounds3.min.y));
        passwordSize = new Vector2(bottomRight3.x - passwordPos.x, passwordPos.y - bottomRight3.y);

        SpriteRenderer sprite4 = _password2Field.GetComponent<SpriteRenderer>();   
        Bounds bounds4 = sprite4.bounds;
        password2Pos = Camera.main.WorldToScreenPoint(new Vector3(bounds4.min.x + _textPadding, bounds4.max.y));                        
        Vector3 bottomRight4 = Camera.main.WorldToScreenPoint(new Vector3(bounds4.max.x, bounds4.min.y));
        password2Size = new Vector2(bottomRight4.x - password2Pos.x, password2Pos.y - bottomRight4.y);

        SpriteRenderer sprite5 = _oldPasswordField.GetComponent<SpriteRenderer>();   
        Bounds bounds5 = sprite5.bounds;
        oldPasswordPos = Camera.main.WorldToScreenPoint(new Vector3(bounds5.min.x + _textPadding, bounds5.max.y));                        
        Vector3 bottomRight5 = Camera.main.WorldToScreenPoint(new Vector3(bounds5.max.x, bounds5.min.y));
        oldPasswordSize = new Vector2(bottomRight5.x - oldPasswordPos.x, oldPasswordPos.y - bottomRight5.y);        
    }
    
    /// <summary>
    /// Runs on every activation, so the headshot and alias reflect the Photon client's latest
    /// values, including those applied after a successful update.
    /// </summary>
    void OnEnable() 
	{
        _headshotRenderer.material.mainTexture = _photonClient._imageSprite.texture;
        _player_alias = _photonClient._alias;
	}
         
    /// <summary>
    /// IMGUI callback. All drawing and watermark updates are skipped while an alert or the
    /// take-picture view is open, so watermarks keep their last state during that time.
    /// </summary>
    void OnGUI()
    {
        if (!_alertPanel.isAlertShowing() && !_alertPanel.isTakePictureShowing())
        {
            GUI.skin.settings.cursorColor = Color.black;

            GUI.SetNextControlName("player_alias");            
            // GUI y is measured from the top, so the bottom-up screen y is flipped with
            // pixelHeight. Each field is capped at 40 characters.
            _player_alias = GUI.TextField(new Rect(aliasPos.x, Camera.main.pixelHeight - aliasPos.y, aliasSize.x, aliasSize.y), _player_alias, 40, textFieldStyle);
            // Newlines are removed after every edit, so values stay single-line before they are
            // sent.
            _player_alias = _player_alias.Replace("\n", string.Empty);            

            GUI.SetNextControlName("player_password");            
            _player_password = GUI.PasswordField(new Rect(passwordPos.x, Camera.main.pixelHeight - passwordPos.y, passwordSize.x, passwordSize.y), _player_password,'*', 40, textFieldStyle);
            _player_password = _player_password.Replace("\n", string.Empty);            

            GUI.SetNextControlName("player_password2");            
            _player_password2 = GUI.PasswordField(new Rect(password2Pos.x, Camera.main.pixelHeight - password2Pos.y, password2Size.x, password2Size.y), _player_password2,'*', 40, textFieldStyle);
            _player_password2 = _player_password2.Replace("\n", string.Empty);            

            GUI.SetNextControlName("player_oldpassword");            
            _player_oldpassword = GUI.PasswordField(new Rect(oldPasswordPos.x, Camera.main.pixelHeight - oldPasswordPos.y, oldPasswordSize.x, oldPasswordSize.y), _player_oldpassword,'*', 40, textFieldStyle);
            _player_oldpassword = _player_oldpassword.Replace("\n", string.Empty);            

            // Focus-driven watermark pass, run only on repaint when the focused control is
            // settled. Focused fields equal to _default are cleared and lose their watermark;
            // unfocused empty fields take _default and show it.
            if (Event.current.type == EventType.repaint)
            {
                if (GUI.GetNameOfFocusedControl() == "player_password")
                {
                    if (_player_password == _default)
                    {
                        _player_password = string.Empty;
                    } 

                    _passwordWaterMark.SetActive(false);
                }
                else
                {
                    if (_player_password == string.Empty)
                    {
                        _player_password = _default;
                    } 

                    _passwordWaterMark.SetActive(true);
                }

                if (GUI.GetNameOfFocusedControl() == "player_password2")
                {
                    if (_player_password2 == _default)
                    {
                        _player_password2 = string.Empty;
                    } 

                    _password2WaterMark.SetActive(false);
                }
                else
                {
                    if (_player_password2 == string.Empty)
                    {
                        _player_password2 = _default;
                    } 

                    _password2WaterMark.SetActive(true);
                }
                
                if (GUI.GetNameOfFocusedControl() == "player_alias")
                {
                    if (_player_alias == _default)
                    {
                        _player_alias = string.Empty;
                    } 

                    _aliasWaterMark.SetActive(false);
                }
                else
                {
                    if (_player_alias == string.Empty)
                    {
                        _player_alias = _default;
                    } 

                    _aliasWaterMark.SetActive(true);
                }                

                if (GUI.GetNameOfFocusedControl() == "player_oldpassword")
                {
                    if (_player_oldpassword == _default)
                    {
                        _player_oldpassword = string.Empty;
                    } 

                    _oldPasswordWaterMark.SetActive(false);
                }
                else
                {
                    if (_player_oldpassword == string.Empty)
                    {
                        _player_oldpassword = _default;
                    } 

                    _oldPasswordWaterMark.SetActive(true);
                }
            }
            
            // A second pass hides the watermark of any unfocused field that holds text. A
            // watermark is left showing only over unfocused fields that are empty at this point.
            if (Event.current.type == EventType.repaint)
            {
                if (GUI.GetNameOfFocusedControl() != "player_password" &&  _player_password != string.Empty)
                {
                    _passwordWaterMark.SetActive(false);
                } 

                if (GUI.GetNameOfFocusedControl() != "player_password2" &&  _player_password2 != string.Empty)
                {
                    _password2WaterMark.SetActive(false);
                } 

                if (GUI.GetNameOfFocusedControl() != "player_alias" &&  _player_alias != string.Empty)
                {
                    _aliasWaterMark.SetActive(false);
                }                 

                if (GUI.GetNameOfFocusedControl() != "player_oldpassword" &&  _player_oldpassword != string.Empty)
                {
                    _oldPasswordWaterMark.SetActive(false);
                } 
            }
        }
    }

	/// <summary>
	/// Checks run in order, and each failure shows an alert and returns. A non-empty new password
	/// must equal its repeat, while an empty one means no change. The alias must pass
	/// HelperScript's profanity check, and the old password must be given.
	/// </summary>
	public void SendUpdateAccount()
	{
        if (_player_password.Length > 0 && !_player_password.Equals(_player_password2))
        {
            _alertPanel.addAlert("Alert.PasswordDontMatch", "Alert.PleaseReenterYourPasswords", new string[] {"Alert.OK"});
            return;    
        }  

        if (HelperScript.ContainsProfanity(_player_alias))
        {
            _alertPanel.addAlert("Alert.AliasContainsProfanity", "Alert.PleaseChangeYourAlias", new string[] {"Alert.OK"});
            return;
        }

        if (_player_oldpassword.Length == 0)
        {
            _alertPanel.addAlert("Alert.OldPasswordMissing", "Alert.PleaseEnterYourOldPassword", new string[] {"Alert.OK"});
            return;   
        }  

		// The upload runs as a coroutine while the spinner is up.
		StartCoroutine (UploadPNG ());
	}

	/// <summary>
	/// Sends the update form, waits for the reply, then applies or reports it. The spinner is
	/// hidden once the request finishes, on every path.
	/// </summary>
	IEnumerator UploadPNG()
	{
		_alertPanel.showSpinner ();

		WWWForm form = new WWWForm();
		form.AddField("userid", _photonClient._uid);
		form.AddField("alias", _player_alias);
        // The old password is always sent as an MD5 hash. The new password's hash is added only
        // when a new password was typed.
        form.AddField("oldpassword", HelperScript.md5(_player_oldpassword));

        if (_player_password.Length > 0)
        {
            form.AddField("password", HelperScript.md5(_player_password));
        }

        // The headshot is PNG-encoded and sent as a file part named file, but only when one was
        // set.
        if(_headshotImageScript._isHeadshotSet)
        {
            Texture2D headshotTexture = _headshotImageScript.GetHeadshotTexture2D();
            byte[] bytes = headshotTexture.EncodeToPNG();
            form.AddBinaryData("file", bytes, "headshot.png", "image/png");
        }

		var w = new WWW(updateAccountURL,form);
		// Suspends until the request completes or fails.
		yield return w;

		_alertPanel.hideSpinner ();

		// A transport failure shows WWW's error text.
		if (!string.IsNullOrEmpty(w.error))
		{
			print(w.error);
            _alertPanel.addAlert("Alert.AccountUpdateError", w.error , new string[] {"Alert.OK"});
		}
		else 
		{
			string result = w.text;
			print ("Finished Uploading Screenshot " + result);

			IDictionary dict = Json.Deserialize(result) as IDictionary;			
			// Unboxing needs the result value to be exactly a long; other boxed types throw
			// InvalidCastException.
			int res = Convert.ToInt32((long)dict[REGISTRATION_RESULT_KEY]);

			// Success applies the change locally. The alias is always stored, the new plain
			// password and the headshot texture only when set, and then the panel hides itself.
			if (res == 1){

				_photonClient.SetAlias(_player_alias);
				if (_player_password.Length > 0) PreferenceHelper.SavePassword(_player_password);

                if(_headshotImageScript._isHeadshotSet)
                {
					_photonClient.SetImageSprite(_headshotImageScript.GetHeadshotTexture2D());
                }

				_alertPanel.addAlert("Alert.AccountUpdateSuccessful", "Account Updated", new string[] {"Alert.OK"});

                gameObject.SetActive(false);
            }
			else
            {
				int errorcode = Convert.ToInt32((long)dict[REGISTRATION_ERRORCODE_KEY]);

				string errormessage = (string) dict[REGISTRATION_ERRORMESSAGE_KEY];

				Debug.Log ("errorcode = " + errorcode);
				Debug.Log ("errormessage = " + errormessage);

                // With error code 5, the last space-separated word of the message names the
                // violated key. A message ending in for key 'email' yields the quoted 'email'
                // token and the email-taken alert. 'username' gives the alias-taken alert, and
                // anything else shows the raw message.
                if (errorcode == 5)
                {
                    // sqlcode is read only to be logged.
                    string sqlcode = (string) dict[REGISTRATION_SQLCODE_KEY];                    
                    
                    Debug.Log ("sqlcode = " + sqlcode);

                    string[] sqlCommand = errormessage.Split(new char[] {' '});
                    string restriction = sqlCommand[sqlCommand.Length - 1];

                    if(restriction.Contains("'email'")) {
                        _alertPanel.addAlert("Alert.AccountUpdateError", "Alert.EmailAlreadyRegistered" , new string[] {"Alert.OK"});
                    }
                    else if (restriction.Contains("'username'")) {
                        _alertPanel.addAlert("Alert.AccountUpdateError", "Alert.AliasAlreadyTaken" , new string[] {"Alert.OK"});
                    }
                    else {
                        _alertPanel.addAlert("Alert.AccountUpdateError", errormessage , new string[] {"Alert.OK"});
                    }
                }
                else if (errorcode == 6)
                {
                    _alertPanel.addAlert("Alert.AccountUpdateError", "Alert.ProblemConnectingToDatabase" , new string[] {"Alert.OK"});
                } else {
				    _alertPanel.addAlert("Alert.AccountUpdateError", errormessage , new string[] {"Alert.OK"});
                }
            }
        }
    }

	/// <summary>
	/// Closes the panel without sending. OnEnable reloads the alias and headshot the next time it
	/// opens.
	/// </summary>
	public void DismissEditAccountView(){
        gameObject.SetActive(false);
    }
}
