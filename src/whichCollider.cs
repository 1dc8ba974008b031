using UnityEngine;

public class WhichCollider : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Logs the clicked object's name. It needs a collider to receive OnMouseDown.
	/// </summary>
	void OnMouseDown () {
        Debug.Log ("who am i "+this.gameObject.name);
    }

}
