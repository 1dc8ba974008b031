/*
 * Keeps the shop table visible and redraws it when ItemManager reports new currency packs while
 * this panel is enabled.
 */
using UnityEngine;

public class ShopPanel : MonoBehaviour {

	public Big2PhotonClient _photonClient;
	public GameObject _shopTable;

	
	private bool _previouslyLoaded = false;
		

	void Awake(){

	}

	void OnEnable (){
		ItemManager.Instance().CurrencyPacksChangeHandler += RefreshTable;
		UpdateStatus();
	}

	void OnDisable (){
		// Unsubscribing matches OnEnable, so a disabled panel is not redrawn.
		ItemManager.Instance().CurrencyPacksChangeHandler -= RefreshTable;
	}

	private void UpdateStatus(){
		_shopTable.SetActive(true);
	}

	void RefreshTable(){
		_shopTable.GetComponent<ShopTableView>().RefreshTable();
	}





}
