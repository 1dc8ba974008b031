using UnityEngine;

/// <summary>
/// Sends the purchase for the current item and quantity.
/// </summary>
public class ConfirmBuyButton : MonoBehaviour {

	public BuyConfirmationPanel _confirmationPanel;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnMouseUpAsButton(){
		_confirmationPanel.ConfirmBuyItem();	
	}
}
