/*
 * Shows a points item's cost and chosen quantity, keeps that quantity within what the player's
 * points can pay for, and posts the purchase to the game server. SetItemObject must run before the
 * quantity methods, since they read the item's cost. ConfirmBuyItem starts a coroutine that sends
 * the user id, item id, quantity and token. On a JSON result of 1 it hides the panel, adds the
 * items to ItemManager and stores the returned points. On any other result it raises an alert with
 * the server's error message.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using SmartLocalization;

public class BuyConfirmationPanel : MonoBehaviour
{
	public AlertPanel _alertPanel;
	public TopBarScript _topBar;

	private PregameItemObject _itemObj;

	public SpriteRenderer _renderer;
	public TextMesh _qtyMesh;
	public TextMesh _titleMesh;
	public TextMesh _costMesh;
	public TextMesh _totalMesh;
	public TextMesh _totalPointsMesh;

	private string buyConfirmationURL;

	/// <summary>
	/// Reset to 1 by SetItemObject; increaseQty caps it at 99 and decreaseQty floors it at 0.
	/// </summary>
	private int quantity = 1;
	
	private const string PURCHASE_RESULT_KEY = "result";
	private const string PURCHASE_ERRORCODE_KEY = "errorcode";
	private const string PURCHASE_ERRORMESSAGE_KEY = "errormessage";
	private const string PURCHASE_ITEMID_KEY = "itemId";
	private const string PURCHASE_QUANTITY_KEY = "itemQty";
	private const string PURCHASE_POINTS_KEY = "points";
	
	void OnEnable(){
		_totalPointsMesh.text = Big2PhotonClient.Instance().Points.ToString();

		// Rebuilt on each enable, so it follows the client's current ServerIP.
		buyConfirmationURL = "https://" + Big2PhotonClient.Instance().ServerIP + "/BuyItemConfirmation.php";
	}

	public void SetItemObject(PregameItemObject itemObj){
		quantity = 1;
		_itemObj = itemObj;
		_renderer.sprite = itemObj.sprite;
		_qtyMesh.text = quantity.ToString();
		_titleMesh.GetComponent<AlrilioLocalizeTextMesh>().UpdateLocalizedKey(itemObj.nameKey);
		_costMesh.text = itemObj.pointsCost.ToString();
		_totalMesh.text = (quantity * _itemObj.pointsCost) + "";

	}

	public void increaseQty(int howmuch){
		quantity = quantity + howmuch;
		if(quantity > 99){
			quantity = 99;
		}
		
		// An increase the player can't afford is undone: with 250 points and a cost of 30, going
		// from 8 to 9 needs 270, so quantity stays at 8 and the texts are left as they were.
		if(quantity * _itemObj.pointsCost <= Big2PhotonClient.Instance().Points){
			_qtyMesh.text = quantity.ToString();
			_totalMesh.text = (quantity * _itemObj.pointsCost) + "";
		}else{
			quantity = quantity - howmuch;
		}
		
	}
	public void decreaseQty(int howmuch){
		quantity = quantity - howmuch;
		// Clamped at 0, and the total is redrawn even when nothing changed.
		if(quantity <0){
			quantity = 0;
		}
		_qtyMesh.text = quantity.ToString();
		_totalMesh.text = (quantity * _itemObj.pointsCost) + "";
	}
	
	public void ConfirmBuyItem(){
		StartCoroutine(ConfirmBuyItemRequest(_itemObj.id, quantity));
	}
	
	private IEnumerator ConfirmBuyItemRequest(int itemID, int quantity ) {

		_alertPanel.showSpinner();

		WWWForm form = new WWWForm();
		form.AddField("userId",Big2PhotonClient.Instance()._uid);
		form.AddField(PURCHASE_ITEMID_KEY, itemID);
		form.AddField("quantity", quantity);
		form.AddField("token",Big2PhotonClient.Instance()._jwtToken);

		WWW w = new WWW(buyConfirmationURL, form);

		yield return w;
		
		_alertPanel.hideSpinner();

		if (!string.IsNullOrEmpty(w.error)) {
			print(w.error);
			_alertPanel.addAlert("Alert.PurchaseItemError", w.error,new string[]{"Alert.OK"});
		}else {
			string responseText = w.text;
			
			Debug.Log ("response = " + responseText);

			var dict = Json.Deserialize (responseText) as IDictionary;

			// A result of 1 means success; any other value is read as a failure carrying errorcode
			// and errormessage.
			int result = System.Convert.ToInt32(dict[PURCHASE_RESULT_KEY]);
			
			Debug.Log("result = "+result);
			
			if(result == 1){
				gameObject.SetActive(false);

				// Item id, quantity and points are taken from the server reply rather than from
				// the values that were sent.
				int purchaseitemid = System.Convert.ToInt32(dict[PURCHASE_ITEMID_KEY]);
				int purchasequantity = System.Convert.ToInt32(dict[PURCHASE_QUANTITY_KEY]);
				int points = System.Convert.ToInt32(dict[PURCHASE_POINTS_KEY]);

				ItemManager.Instance().AddItems(purchaseitemid, purchasequantity);
				Big2PhotonClient.Instance().Points = points;
				_topBar.UpdatePoints(points);
				_alertPanel.addAlert("Alert.ThankYou", "Alert.TransactionComplete",new string[]{"Alert.OK"});

			}else{
				int errorcode = System.Convert.ToInt32(dict[PURCHASE_ERRORCODE_KEY]);
				
				string errormessage = (string) dict[PURCHASE_ERRORMESSAGE_KEY];
				Debug.LogError(errormessage);
				_alertPanel.addAlert("Alert.BuyItemError", errormessage,new string[]{"Alert.OK"});
			}
		}
	}

}
