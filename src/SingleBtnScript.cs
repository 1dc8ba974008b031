using UnityEngine;

/// <summary>
/// Logs a single-player click and nothing else.
/// </summary>
public class SingleBtnScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick(){
		Debug.Log("Single player clicked");
	}
}
