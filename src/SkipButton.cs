using UnityEngine;

public class SkipButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// A click skips sign-in and logs in anonymously through the shared client instance.
	/// </summary>
	void OnMouseUpAsButton ()
	{
		Big2PhotonClient.Instance().AnonymousLogin ();
	}
}
