using UnityEngine;

public class Which2dBoxCollider : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Logged as an error on every start so each object still carrying this component shows up.
        Debug.LogError("TO BE REMOVED "+this.gameObject.name);
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnMouseDown () {
        Debug.Log ("Clicked on "+this.gameObject.name);
    }

}
