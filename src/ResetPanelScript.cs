/*
 * Resets a player's scores on the server for one of three account kinds read from the Photon
 * client singleton: anonymous by device id, Facebook by access token, or a password account by
 * user id and password. OnEnable shows the password sprite only for password accounts, and Start,
 * Update and OnGUI lay an IMGUI password field over it. SendResetAccount picks the matching
 * coroutine. Each coroutine posts a form, and on success zeroes the client's six stat fields and
 * refreshes the logout panel and the top bar. Each coroutine ends in DismissResetScoreView, which
 * reopens _calledFrom.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class ResetPanelScript : MonoBehaviour
{
	public AlertPanel _alertPanel;
	public GameObject _passwordField;
	public GameObject _codeWaterMark;
	public GUIStyle textFieldStyle;
	private Vector3 passwordPos;
	private Vector2 passwordSize;

	public Big2PhotonClient _photonClient;
	public LogoutPanelScript _logoutPanel;
	public TopBarScript _topbar;

	private string resetURL;
	private string anonymousResetURL;
	private string facebookResetURL;

	private const string RESET_RESULT_KEY = "result";
	private const string RESET_ERRORCODE_KEY = "errorcode";
	private const string RESET_ERRORMESSAGE_KEY = "errormessage";
	/// <summary>
	/// Panel that DismissResetScoreView reactivates whatever the outcome.
	/// </summary>
	public GameObject _calledFrom;

	string _password = string.Empty;
	string _default = string.Empty;
	private float _textPadding = 0.1f;

	void Start ()
	{
		// The endpoints depend on ServerIP, so it must be set before this panel's Start runs.
		resetURL = "https://" + Big2PhotonClient.Instance().ServerIP + "/ResetScore.php";
		anonymousResetURL = "https://" + Big2PhotonClient.Instance().ServerIP + "/AnonymousResetScore.php";
		facebookResetURL = "https://" + Big2PhotonClient.Instance().ServerIP + "/FacebookResetScore.php";

		SpriteRenderer rend = (SpriteRenderer)_passwordField.GetComponent ("Renderer");
		Bounds bounds = rend.bounds;
		// Padding is applied from the start here; because screen y grows upward, the height is the
		// top corner's y minus the bottom corner's y.
		passwordPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.min.x + _textPadding, bounds.max.y));
		Vector3 passwordMaxPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.max.x, bounds.min.y)); 
		passwordSize = new Vector2 (passwordMaxPos.x - passwordPos.x, passwordPos.y - passwordMaxPos.y);
	}

	void Update ()
	{
		SpriteRenderer rend = (SpriteRenderer)_passwordField.GetComponent ("Renderer");
		Bounds bounds = rend.bounds;
		passwordPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.min.x + _textPadding, bounds.max.y));
		Vector3 passwordMaxPos = Camera.main.WorldToScreenPoint (new Vector3 (bounds.max.x, bounds.min.y)); 
		passwordSize = new Vector2 (passwordMaxPos.x - passwordPos.x, passwordPos.y - passwordMaxPos.y);
	}

	void OnEnable ()
	{
		// Checked each time the panel opens, so a change of account kind between openings is
		// picked up.
		if (Big2PhotonClient.Instance()._anonymous) {
			_passwordField.SetActive (false);
		} else if (Big2PhotonClient.Instance()._facebook) {
			_passwordField.SetActive (false);
		} else {
			_passwordField.SetActive (true);
		}
	}

	void OnGUI ()
	{
		// Runs for password accounts only. The field is not drawn behind alerts, but the watermark
		// logic below still runs on every Repaint, keyed on the name "password".
		if (!Big2PhotonClient.Instance()._anonymous && !Big2PhotonClient.Instance()._facebook) {
			if (!_alertPanel.isAlertShowing ()) {
				GUI.skin.settings.cursorColor = Color.black;
				GUI.SetNextControlName ("password");
				_password = GUI.PasswordField (new Rect (passwordPos.x, Camera.main.pixelHeight - passwordPos.y, passwordSize.x, passwordSize.y), _password, '*', 40, textFieldStyle);
			}

			// When focused, a value equal to _default is cleared and the watermark hidden. When
			// unfocused, an empty value is set to _default and the watermark shown, and the next
			// block hides it again if the field holds text.
			if (Event.current.type == EventType.Repaint) {
				if (GUI.GetNameOfFocusedControl () == "password") {
					if (_password == _default) {
						_password = string.Empty;
					}
					_codeWaterMark.SetActive (false);
				} else {
					if (_password == string.Empty) {
						_password = _default;
					}
					_codeWaterMark.SetActive (true);
				}
			}

			if (Event.current.type == EventType.Repaint) {
				if (GUI.GetNameOfFocusedControl () != "password" && _password != string.Empty) {
					_codeWaterMark.SetActive (false);
				}
			}
		}
	}

	public void SendResetAccount ()
	{
		// Checked in the same order as OnEnable, so an account flagged both anonymous and Facebook
		// takes the anonymous path. Only password accounts check input: an empty password raises
		// an alert and sends nothing.
		if (Big2PhotonClient.Instance()._anonymous) {
			StartCoroutine (ResetAnonymousAccount ());
		} else if (Big2PhotonClient.Instance()._facebook) {
			StartCoroutine (ResetFacebookAccount ());
		} else {
			if (_password.Length <= 0) {
				_alertPanel.addAlert ("Alert.InvalidPassword", "Alert.PleaseEnterPassword", new string[] { "Alert.OK" });
				return;
			}

			StartCoroutine (UploadResetAccount ());
		}
	}

	IEnumerator ResetAnonymousAccount ()
	{
		_alertPanel.showSpinner ();

		WWWForm form = new WWWForm ();
		// Sends only SystemInfo.deviceUniqueIdentifier to identify the account.
		form.AddField ("deviceid", SystemInfo.deviceUniqueIdentifier);

		WWW w = new WWW (anonymousResetURL, form);
		yield return w;

		_alertPanel.hideSpinner ();

		if (!String.IsNullOrEmpty (w.error)) {
			print (w.error);
			_alertPanel.addAlert ("Alert.ResetAccountError", w.error, new string[] { "Alert.OK" });
		} else {
			string json = w.text;
			IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize (json);
			// MiniJSON returns integers as long, hence the unboxing cast; a result of 1 means the
			// reset succeeded.
			int result = Convert.ToInt32 ((long)dict [RESET_RESULT_KEY]);

			if (result == 1) {
				// Deactivating the object stops this coroutine only at its next yield. None
				// follows, so the lines below and DismissResetScoreView still run; adding a yield
				// after this point would cut them off.
				this.gameObject.SetActive (false);
				_alertPanel.addAlert ("Alert.AccountHasBeenReset", string.Empty, new string[] { "Alert.OK" });

				// Zeroes the client's cached stats to match the reset instead of requesting them
				// again, then redraws the logout panel.
				_photonClient._score = 0;
				_photonClient._played = 0;
				_photonClient._gamesWon = 0;
				_photonClient._playedSince30 = 0;
				_photonClient._currentStreak = 0;
				_photonClient._longestStreak = 0;
				_logoutPanel.RefreshScore ();
				// The top bar is updated in every scene except build index 2.
				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex != 2) {
					_topbar.UpdateScoreAndRounds (0, 0, 0);
				}
			} else {
				int errorcode = Convert.ToInt32 ((long)dict [RESET_ERRORCODE_KEY]);
				string errormessage = (string)dict [RESET_ERRORMESSAGE_KEY];
				Debug.Log ("errorcode = " + errorcode);
				Debug.Log ("errormessage = " + errormessage);

				_alertPanel.addAlert ("Alert.ResetAccountError", errormessage, new string[] { "Alert.OK" });
			}
		}

		// Runs after success, a server error or a transport error alike.
		DismissResetScoreView ();
	}

	IEnumerator ResetFacebookAccount ()
	{
		_alertPanel.showSpinner ();

		WWWForm form = new WWWForm ();
		// Needs a current Facebook login, because the token string is read when the form is built.
		form.AddField ("facebookAccessToken", Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);

		WWW w = new WWW (facebookResetURL, form);
		yield return w;

		_alertPanel.hideSpinner ();

		if (!String.IsNullOrEmpty (w.error)) {
			print (w.error);
			_alertPanel.addAlert ("Alert.ResetAccountError", w.error, new string[] { "Alert.OK" });
		} else {
			string json = w.text;
			Debug.Log ("response = " + json);
			IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize (json);
			Debug.Log ("search = " + dict);
			// The reply has the same shape as the other endpoints: an integer result, plus
			// errorcode and errormessage on failure.
			int result = Convert.ToInt32 ((long)dict [RESET_RESULT_KEY]);
			Debug.Log ("result = " + result);

			if (result == 1) {
				this.gameObject.SetActive (false);
				_alertPanel.addAlert ("Alert.AccountHasBeenReset", string.Empty, new string[] { "Alert.OK" });

				_photonClient._score = 0;
				_photonClient._played = 0;
				_photonClient._gamesWon = 0;
				_photonClient._playedSince30 = 0;
				_photonClient._currentStreak = 0;
				_photonClient._longestStreak = 0;
				_logoutPanel.RefreshScore ();
				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex != 2) {
					_topbar.UpdateScoreAndRounds (0, 0, 0);
				}
			} else {
				int errorcode = Convert.ToInt32 ((long)dict [RESET_ERRORCODE_KEY]);
				string errormessage = (string)dict [RESET_ERRORMESSAGE_KEY];
				Debug.Log ("errorcode = " + errorcode);
				Debug.Log ("errormessage = " + errormessage);

				_alertPanel.addAlert ("Alert.ResetAccountError", errormessage, new string[] { "Alert.OK" });
			}
		}

		DismissResetScoreView ();
	}

	IEnumerator UploadResetAccount ()
	{
		_alertPanel.showSpinner ();

		WWWForm form = new WWWForm ();
		// Identifies the account by the client's _uid and sends the HelperScript.md5 result of the
		// typed password.
		form.AddField ("userid", _photonClient._uid);
		form.AddField ("password", HelperScript.md5 (_password));

		WWW w = new WWW (resetURL, form);
		yield return w;

		_alertPanel.hideSpinner ();

		if (!String.IsNullOrEmpty (w.error)) {
			print (w.error);
			_alertPanel.addAlert ("Alert.ResetAccountError", w.error, new string[] { "Alert.OK" });
		} else {
			string json = w.text;
			IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize (json);
			Debug.Log ("search = " + dict);
			int result = Convert.ToInt32 ((long)dict [RESET_RESULT_KEY]);
			Debug.Log ("result = " + result);

			if (result == 1) {
				this.gameObject.SetActive (false);
				_alertPanel.addAlert ("Alert.AccountHasBeenReset", string.Empty, new string[] { "Alert.OK" });

				_photonClient._score = 0;
				_photonClient._played = 0;
				_photonClient._gamesWon = 0;
				_photonClient._playedSince30 = 0;
				_photonClient._currentStreak = 0;
				_photonClient._longestStreak = 0;
				_logoutPanel.RefreshScore ();
				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex != 2) {
					_topbar.UpdateScoreAndRounds (0, 0, 0);
				}
			} else {
				// On failure, errorcode is only logged; the alert shows the server's errormessage
				// unchanged.
				int errorcode = Convert.ToInt32 ((long)dict [RESET_ERRORCODE_KEY]);
				string errormessage = (string)dict [RESET_ERRORMESSAGE_KEY];
				Debug.Log ("errorcode = " + errorcode);
				Debug.Log ("errormessage = " + errormessage);

				_alertPanel.addAlert ("Alert.ResetAccountError", errormessage, new string[] { "Alert.OK" });
			}
		}

		DismissResetScoreView ();
	}

	public void DismissResetScoreView ()
	{
		this.gameObject.SetActive (false);
		_calledFrom.SetActive (true);
	}
}
