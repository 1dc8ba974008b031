/*
 * Draws IMGUI email and password fields over two world-space sprites, prefilled with credentials
 * saved in preferences, and drives login through the Big2PhotonClient singleton. OnEnable
 * subscribes to the client's state and operation events and OnDisable removes them, so only an
 * active panel reacts. SendLogin starts a login when disconnected, and the Authenticate response
 * arrives in OperationHandler. HandleLoginResponse then hides the spinner and either runs the
 * optional callback and closes, or shows the server's message.
 */
using UnityEngine;

using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;


public class LoginPanelScript : MonoBehaviour {

	public AlertPanel _alertPanel;
	public GameObject _emailField;
	public GameObject _emailWaterMark;

	public GameObject _passwordField;
	public GameObject _passwordWaterMark;

	public GUIStyle textFieldStyle;
	Vector3 emailPos;
	Vector2 emailSize;
	Vector3 passwordPos;
	Vector2 passwordSize;

	/// <summary>
	/// Optional hook run on successful login. DismissLoginView clears it, so whoever opens the
	/// panel must set it again each time.
	/// </summary>
	public LoginCallback _loginCallback;


	string _default = string.Empty;
	public string _player_email = string.Empty;
	string _player_password = string.Empty;


	/// <summary>
	/// World-space inset added to each sprite's left edge in Update, so typed text starts inside
	/// the box.
	/// </summary>
	float _textPadding = 0.1f;

	// Use this for initialization
	void Start () {

		_emailWaterMark.SetActive(true);
		_passwordWaterMark.SetActive(true);

		// convert world dimensions into screen points
		Bounds bounds = _emailField.GetComponent<Renderer>().bounds;
		// Top-left corner in screen space, where y points up. The bottom-right corner comes next,
		// so width is max.x - pos.x and height is pos.y - max.y.
		emailPos = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y));
		Vector3 max = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y));
		emailSize = new Vector2(max.x - emailPos.x, emailPos.y - max.y);
		
		// convert world dimensions into screen points
		Bounds bounds2 = _passwordField.GetComponent<Renderer>().bounds;
		passwordPos = Camera.main.WorldToScreenPoint(new Vector3(bounds2.min.x, bounds2.max.y));
		max = Camera.main.WorldToScreenPoint(new Vector3(bounds2.max.x, bounds2.min.y));
		passwordSize = new Vector2(max.x - passwordPos.x, passwordPos.y - max.y);


		// Restores the last saved credentials so a returning player can log in without retyping
		// them.
		_player_email = PreferenceHelper.GetUsername();
		_player_password = PreferenceHelper.GetPassword();

	}

	void OnEnable()
	{
		// Removing with a freshly created delegate works in OnDisable because delegates compare
		// equal when their target and method match.
		Big2PhotonClient.Instance()._stateChangeHandler += new StateChangeHandler(ClientStateChange);
		Big2PhotonClient.Instance()._operationHandler += new OperationHandler(OperationHandler);
	}
	
	void OnDisable()
	{
		Big2PhotonClient.Instance()._stateChangeHandler -= new StateChangeHandler(ClientStateChange);
		Big2PhotonClient.Instance()._operationHandler -= new OperationHandler(OperationHandler);
	}

	// Update is called once per frame
	void Update () {

		// Recomputed every frame so the fields follow the sprites if the camera or sprites move or
		// the screen resizes.
		Bounds bounds = _emailField.GetComponent<Renderer>().bounds;
		emailPos = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x + _textPadding, bounds.max.y));
		Vector3 max = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y));
		emailSize = new Vector2(max.x - emailPos.x, emailPos.y - max.y);

		Bounds bounds2 = _passwordField.GetComponent<Renderer>().bounds;
		passwordPos = Camera.main.WorldToScreenPoint(new Vector3(bounds2.min.x + _textPadding, bounds2.max.y));
		max = Camera.main.WorldToScreenPoint(new Vector3(bounds2.max.x, bounds2.min.y));
		passwordSize = new Vector2(max.x - passwordPos.x, passwordPos.y - max.y);

	}

	void OnGUI(){

		//   show typing only when no dialog
		if (_alertPanel.isAlertShowing() == false && _alertPanel.isRegistrationShowing() == false) {
			GUI.skin.settings.cursorColor = Color.black; 
		
			GUI.SetNextControlName ("player_email");
			//input text's y position must be flipped since IMGUI uses a different space
			_player_email = GUI.TextField(new Rect(emailPos.x, Camera.main.pixelHeight-emailPos.y, 
							                           emailSize.x, emailSize.y), _player_email, 40, textFieldStyle);
			// remove RET
			_player_email = _player_email.Replace("\n", string.Empty);

			GUI.SetNextControlName ("player_password");
			//input text's y position must be flipped since IMGUI uses a different space
			_player_password = GUI.PasswordField (new Rect (passwordPos.x, Camera.main.pixelHeight - passwordPos.y, 
							                           passwordSize.x, passwordSize.y), _player_password, '*', 40, textFieldStyle);
			// remove RET
			_player_password = _player_password.Replace("\n", string.Empty);
			
		
		// Focus is only reliable during Repaint. Each watermark hides when its field gains focus.
		if (Event.current.type == EventType.Repaint) {
			if(GUI.GetNameOfFocusedControl() == "player_email"){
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
			}
				
			
			// Together with the block above, a watermark is visible only while its field is
			// unfocused and empty.
			if (Event.current.type == EventType.Repaint && GUI.GetNameOfFocusedControl () != "player_email" 
						&& _player_email != string.Empty) {
				_emailWaterMark.SetActive (false);
			}
			if (Event.current.type == EventType.Repaint && GUI.GetNameOfFocusedControl () != "player_password" 
						&& _player_password != string.Empty) {
				_passwordWaterMark.SetActive (false);
			}

		}


		
	}

	
	/// <summary>
	/// Already logged in: skip the server and finish as a successful login does, in the lobby. Disconnected:
	/// start a login. Other states are only logged.
	/// </summary>
	public void SendLogin()
	{
		Debug.Log("SendLogin current state = " + Big2PhotonClient.Instance().state);

		switch(Big2PhotonClient.Instance().state){
		case Big2PhotonClient.Big2ClientState.LoggedIn:
			// The callback must run before DismissLoginView, which sets _loginCallback to null.
			if(_loginCallback){
				_loginCallback.LoginSuccessful();
			}

			DismissLoginView();
			// Unlike the server response path, this branch loads the lobby scene itself.
			UnityEngine.SceneManagement.SceneManager.LoadScene("03OnlineLobby");
			break;
		
		case Big2PhotonClient.Big2ClientState.Disconnected:
			// Asynchronous: the outcome arrives later through OperationHandler, not as a return
			// value.
			Big2PhotonClient.Instance().Login(_player_email, _player_password);
			break;
			
		default:
			Debug.Log("TODO : unhandled state " + Big2PhotonClient.Instance().state);
			break;
		}
	}

	/// <summary>
	/// A disconnect shows a connection alert and clears the spinner. Reaching LoggedIn shows the
	/// spinner, which HandleLoginResponse hides again. All other states are ignored.
	/// </summary>
	public void ClientStateChange(Big2PhotonClient.Big2ClientState state)
	{
		switch(state){
		case Big2PhotonClient.Big2ClientState.Disconnected:
			_alertPanel.addAlert("Alert.ServerError", "Alert.ConnectionError", new string[] {"Alert.OK"});     	
			_alertPanel.hideSpinner();
			break;
			
		case Big2PhotonClient.Big2ClientState.Disconnecting:
			break;
			
		case Big2PhotonClient.Big2ClientState.EnteringTable:
			break;
			
		case Big2PhotonClient.Big2ClientState.InTable:
			break;
			
		case Big2PhotonClient.Big2ClientState.LoggedIn:
			_alertPanel.showSpinner();
			break;
			
		case Big2PhotonClient.Big2ClientState.LoggingOut:
			break;
		}
	}

	
	public void OperationHandler(OperationResponse response)
	{
		// Only Authenticate responses are handled, and every other operation code is ignored.
		switch(response.OperationCode) {
		case OperationCode.Authenticate:
			Debug.Log("LoginPanelScript operation handler " + response);
			HandleLoginResponse(response);
			break;
		}
	}
	
	
	
	void HandleLoginResponse(OperationResponse operationResponse) {

		_alertPanel.hideSpinner();

		// A return code of zero counts as success. Any other code shows the server's DebugMessage
		// in an alert and leaves the panel open for another try.
		if (operationResponse.ReturnCode == 0)
		{
			if(_loginCallback){
				_loginCallback.LoginSuccessful();
			}

			DismissLoginView();

		}
		else
		{
			Debug.Log("Login error " + operationResponse.DebugMessage);
			_alertPanel.addAlert("Alert.ServerError", operationResponse.DebugMessage, new string[] {"Alert.OK"});
		}
	} 
	
	public void DismissLoginView()
	{
		// force the need for caller to set it every time for dual usage
		// invisible Player may have no LoginCallback and to login themselves
		_loginCallback = null;	
		// Deactivating triggers OnDisable, which unsubscribes this panel from the client's events.
		this.gameObject.SetActive(false);
	}
}
