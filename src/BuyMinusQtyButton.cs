/*
 * Lowers the quantity on a BuyConfirmationPanel by one per click, and keeps lowering it while the
 * press is held.
 */
using UnityEngine;

public class BuyMinusQtyButton : MonoBehaviour {
	
	public BuyConfirmationPanel _confirmationPanel ;
	
	private float heldTime;	
	
	private bool mouseDown;	
	private float threshold = 0.5f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(mouseDown){
			heldTime += Time.deltaTime;
			// Once the press has been held for 0.5 seconds, this subtracts one every frame until
			// release.
			if(heldTime >= threshold){
				_confirmationPanel.decreaseQty(1);
			}
		}
	}
	
	void OnMouseDown(){
		mouseDown = true;
		heldTime = 0;
	}
	void OnMouseUp(){
		mouseDown = false;
		heldTime = 0;
	}
	
	void OnMouseUpAsButton(){
		_confirmationPanel.decreaseQty(1);
	}
}
