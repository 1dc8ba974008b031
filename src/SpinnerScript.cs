using UnityEngine;

public class SpinnerScript : MonoBehaviour {
	float angle;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The negative rate turns the spinner clockwise at 300 degrees per second, whatever the
		// frame rate.
		angle += Time.deltaTime * -300;
		transform.localEulerAngles = new Vector3(0,0,angle);
	}
}
