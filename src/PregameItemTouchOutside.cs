using UnityEngine;

/// <summary>
/// Only logs an error when pressed.
/// </summary>
public class PregameItemTouchOutside : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown(){
		Debug.LogError("This class is deprecated");
	}
}
