using UnityEngine;

public class CloseTableButton : MonoBehaviour {

	public MultiServerConnector _server;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// A completed click stops inviting and fills the table with bots. _server must be assigned.
	/// </summary>
	void OnMouseUpAsButton () {  
         Debug.Log ("On mouse up in close table button");
         _server.StopInvitingAndFillWithBots();
     }
}
