using UnityEngine;

public class InviteFriendButton : MonoBehaviour {

	public ServerConnector _server;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// A completed click asks the server connector to invite people. _server must be assigned.
	/// </summary>
	void OnMouseUpAsButton () {  
         Debug.Log ("On mouse up in invite button");
         _server.invitePeople();
     }
}
