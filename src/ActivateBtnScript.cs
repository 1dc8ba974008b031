using UnityEngine;

public class ActivateBtnScript : MonoBehaviour {
	public AlertPanel _alertPanel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Opens on press, unlike the other account buttons, which act on release over the collider.
	/// </summary>
	void OnMouseDown() {
		_alertPanel.showActivation();
	}
}
