/*
 * Starts a Facebook login that asks for public_profile and email. When the login succeeds, the
 * current access token string is passed to Big2PhotonClient.FBLogin.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
public class FBLoginButton : MonoBehaviour {
	public Big2PhotonClient _big2Client;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Awake()
	{
	}

	void OnMouseDown() {
		List<string> permissions = new List<string>();
		permissions.Add("public_profile");
		permissions.Add("email");
		FB.LogInWithReadPermissions(permissions, this.LoginCallback);
	}

	private void LoginCallback(IResult result){
		Debug.Log("LoginCallback");
		// The branch depends on FB.IsLoggedIn, not on the result, so a cancelled or failed login
		// is only logged.
		if (FB.IsLoggedIn){
			Debug.Log("FB is logged in");
			OnLoggedIn();
		}else{
			Debug.Log("FB is NOT logged in");
		}
		
	}

	private void OnLoggedIn()
	{
		Debug.Log("Logged in. ID: " + AccessToken.CurrentAccessToken.UserId);
		// An empty token is not sent to the game client.
		if(AccessToken.CurrentAccessToken.TokenString.Length > 0){
			_big2Client.FBLogin(AccessToken.CurrentAccessToken.TokenString);
		}else{
			Debug.LogError("Logged in but no access token?");
		}
	}
}
