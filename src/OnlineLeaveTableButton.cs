using UnityEngine;

public class OnlineLeaveTableButton : MonoBehaviour {

	public RemoteServerConnector _connector;

	// Use this for initialization
	void Start () {
	 
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Leaves as soon as the pointer is pressed, not on release.
	/// </summary>
	void OnMouseDown () {
		
		_connector.leaveTable ();
    }

}
