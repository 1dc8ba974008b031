using UnityEngine;

/// <summary>
/// Closes the buy confirmation without sending anything.
/// </summary>
public class CancelBuyButton : MonoBehaviour {

	public AlertPanel _alertPanel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnMouseUpAsButton(){
		_alertPanel.hideBuyConfirmation();	
	}
}
