/*
 * When the button is released and the Facebook user is logged in, it sends an app request inviting
 * up to 10 friends to the current table, whose name goes into both the message and the title. The
 * callback logs the outcome and shows an invitation-sent alert once the result dictionary holds a
 * "request" entry.
 */
using Facebook.Unity;
using UnityEngine;

public class FBInviteButton : MonoBehaviour
{
	public ServerConnector _server;
	AlertPanel _alertPanel;

	// Use this for initialization
	void Start ()
	{
		GameObject go = GameObject.Find ("0Alert");
		if (go) {
			_alertPanel = go.GetComponent<AlertPanel> ();
		} else {
			Debug.Log ("NO ALERT PANEL");
		}
	}

	void OnMouseUp ()
	{
		if (FB.IsLoggedIn) {
            Debug.Log ("App Request");
			FB.AppRequest ("We need you in Big 2 Online! Come join us at table "+_server.tableName,
				null,
				null,
				null,
				10,
				string.Empty,
				"We need more players, come join us at table " + _server.tableName, appRequestCallback);
		}
	}

	public void appRequestCallback (IResult result)
	{
	    Debug.Log ("FB appRequestCallback");

	    if (result == null) {
	        Debug.Log ("Null response");
	        return;
	    }
	    if (!string.IsNullOrEmpty (result.Error)) {
	        Debug.Log (result.Error);
	    } else if (!string.IsNullOrEmpty (result.RawResult)) {
	        Debug.Log (result.RawResult);
	    }
        object obj = 0;
        // A cancelled request shows no alert, even if a result dictionary is present.
        if (result.Cancelled) {
            Debug.Log ("Request cancelled");
        } else if (result.ResultDictionary != null &&
                    result.ResultDictionary.TryGetValue("request", out obj) ) {    	
			AlertPanel.Instance().addAlert("Alert.InvitationSent",string.Empty,new string[] { "Alert.OK" });                    
            Debug.Log ("Request sent");
        }
	}
}
