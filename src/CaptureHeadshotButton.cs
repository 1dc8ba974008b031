using UnityEngine;

/// <summary>
/// Takes the photo, then plays the click sound.
/// </summary>
public class CaptureHeadshotButton : MonoBehaviour {
	public WebcamControl _webcam;
	public ButtonSound _ButtonSound;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown() {
		_webcam.takePicture();
		_ButtonSound.Playsound();
	}
}
