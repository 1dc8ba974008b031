using UnityEngine;

/// <summary>
/// Closes the take-picture panel on tap.
/// </summary>
public class CancelHeadshotButton : MonoBehaviour {
	public GameObject _takePicturePanel;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown() {
		_takePicturePanel.SetActive(false);
	}
}
