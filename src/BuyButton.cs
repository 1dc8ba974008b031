/*
 * Opens the buy confirmation for a points item on the object named 0Alert when logged in, or shows
 * the login overlay when the client is disconnected.
 */
using UnityEngine;

public class BuyButton : AlertItemCallback {
	
	AlertPanel _alertPanel;

	public PregameItemObject _itemObj;

	public CurrencyPack _currencyPack;
	
	public void OnMouseUpAsButton(){
		
		GameObject gamePanel = GameObject.Find("0Alert");
		
		if(gamePanel){
			AlertPanel alertPanel = gamePanel.GetComponent<AlertPanel>();

			if(Big2PhotonClient.Instance().IsLoggedIn()){

				// An item is checked before a currency pack; ShopItemRow sets one of them and
				// clears the other.
				if(_itemObj != null){
					alertPanel.showBuyConfirmation(_itemObj);
				}
				else if(_currencyPack != null){
					Debug.LogError("Android Iap is not available yet");
				}
			}else{
				if(Big2PhotonClient.Instance().state == Big2PhotonClient.Big2ClientState.Disconnected){
					alertPanel._loginOverlayPanel.gameObject.SetActive(true);
				}
			}
		}
		else{
			Debug.Log("NO ALERT PANEL");
		}
	}
	
		
	public override void AlertCallback(int index)
	{

	}
}
