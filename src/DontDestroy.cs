using UnityEngine;

public class DontDestroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void Awake () {
		// Keeps this whole object alive across scene loads instead of destroying it.
		DontDestroyOnLoad (transform.gameObject);
	}	

	// Update is called once per frame
	void Update () {
	
	}
}
