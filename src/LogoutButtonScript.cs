using UnityEngine;

/// <summary>
/// Logs out through the Photon client on tap.
/// </summary>
public class LogoutButtonScript : MonoBehaviour {

	public Big2PhotonClient _photonClient;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseUpAsButton() {
		_photonClient.Logout();
	}
}
