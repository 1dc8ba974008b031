/*
 * Lazily created singleton that holds the twelve points-priced pregame items, the player's count
 * of each, and the currency packs reported by Unity IAP. Inventory changes through Reset,
 * Initialize, AddItems and UsedItem each raise _inventoryChangeHandler. OnInitialized fills and
 * sorts the packs, then raises CurrencyPacksChangeHandler, so panels subscribe to these events to
 * redraw. PurchaseProduct relies on the controller stored by OnInitialized.
 */
using UnityEngine;
using System;

using UnityEngine.Purchasing;
using System.Text.RegularExpressions;

using SmartLocalization;


public class ItemManager : IStoreListener{

	/// <summary>
	/// Values 0 to 11 match the ids and array positions set in the constructor.
	/// </summary>
	public enum ItemID{
		Time3 = 0 ,
		Time5 ,
		Time10 ,
		Pointx2 ,
		Pointx4 ,
		Pointx8 ,
		Score10 ,
		Score30 ,
		Score50 ,
		Insurance10,
		Insurance30 ,
		Insurance50 ,
	}

	private IStoreController Controller;
	private IExtensionProvider Extensions;
	
	/// <summary>
	/// Indexed by item id; lookups index directly, so ids outside 0 to 11 throw.
	/// </summary>
	private PregameItemObject[] _items = new PregameItemObject[12];
	
	private int[] _inventory = new int[12];

	public bool _currencyPackLoaded;

	public event InventoryChangeHandler _inventoryChangeHandler;	
	public event CurrencyPacksChangeHandler CurrencyPacksChangeHandler;

	public const string HUNDREDPOINT_PACK_PRODUCT_ID = "hk.com.alrilio.big2online.100_points_pack";
	public const string FIVEHUNDREDPOINT_PACK_PRODUCT_ID = "hk.com.alrilio.big2online.500_points_pack";
	public const string THOUSANDPOINT_PACK_PRODUCT_ID = "hk.com.alrilio.big2online.1000_points_pack";
	
	private CurrencyPack[] _currencyPacks;
	private static ItemManager _instance;

	public static ItemManager Instance(){
		if(_instance == null){
			_instance = new ItemManager();
		}	
		return _instance;
	}
	
	
	public ItemManager(){
		
		// The items below use indexes 1 to 12 of this array, so loading fewer than 13 sprites
		// would throw.
		Sprite[] itemSprites = Resources.LoadAll<Sprite>("Items");

		_items[0] = new PregameItemObject(0, "Item.TimeExtender3", "Item.TimeExtender3Desc", 10, itemSprites[1]);
		_items[1] = new PregameItemObject(1, "Item.TimeExtender5", "Item.TimeExtender5Desc", 30, itemSprites[2]);
		_items[2] = new PregameItemObject(2, "Item.TimerExtender10", "Item.TimerExtender10Desc", 100, itemSprites[3]);
		_items[3] = new PregameItemObject(3, "Item.PointX2", "Item.PointX2Desc", 10, itemSprites[7]);
		_items[4] = new PregameItemObject(4, "Item.PointX4", "Item.PointX4Desc", 30, itemSprites[8]);
		_items[5] = new PregameItemObject(5, "Item.PointX8", "Item.PointX8Desc", 100, itemSprites[9]);
		_items[6] = new PregameItemObject(6, "Item.Score10", "Item.Score10Desc", 10, itemSprites[4]);
		_items[7] = new PregameItemObject(7, "Item.Score30", "Item.Score30Desc", 30, itemSprites[5]);
		_items[8] = new PregameItemObject(8, "Item.Score50", "Item.Score50Desc", 100, itemSprites[6]);
		_items[9] = new PregameItemObject(9, "Item.Insurance10", "Item.Insurance10Desc", 10, itemSprites[10]);
		_items[10] = new PregameItemObject(10, "Item.Insurance30", "Item.Insurance30Desc", 30, itemSprites[11]);
		_items[11] = new PregameItemObject(11, "Item.Insurance50", "Item.Insurance50Desc", 100, itemSprites[12]);

		_currencyPacks = new CurrencyPack[]{
		};

	}

	private void TestData(){
		for(int i = 0;i < 12;i++){
			// Gives item i a count of (i+1)*2, so item 0 gets 2 and item 11 gets 24.
			_inventory[i] = (i+1)*2;
		}
		if(_inventoryChangeHandler != null){
			_inventoryChangeHandler();
		}
	}

	//used when players login/logout
	public void Reset(){
		_inventory = new int[12];
		if(_inventoryChangeHandler != null){
			_inventoryChangeHandler();
		}
	}

	//loads the item counts from server
	public void Initialize(int[] inventories){
		// Keeps the passed array itself; later lookups index it by item id, so it needs an entry
		// for each of the 12 ids.
		_inventory = inventories;
		if(_inventoryChangeHandler != null){
			_inventoryChangeHandler();
		}
	}



	public int GetNumberOfItems(){
		return _items.Length;
	}

	public PregameItemObject ItemForID(int itemID){
		return _items[itemID];
	}

	public int Inventory(int itemID){
		return _inventory[itemID];
	}

	public void AddItems(int itemID, int qty){
		_inventory[itemID] += qty;
		if(_inventoryChangeHandler != null){
			_inventoryChangeHandler();
		}
	}


	public void UsedItems(int[] itemIDs){
		foreach(int itemID in itemIDs){
			UsedItem(itemID);
		}
	}

	public void UsedItem(int itemID){
		// A count already at 0 stays 0, but listeners are still notified.
		if(_inventory[itemID] > 0){
			_inventory[itemID] --;
		}
		if(_inventoryChangeHandler != null){
			_inventoryChangeHandler();
		}
	}
	
	

	public CurrencyPack[] GetCurrencyPacks(){
		return _currencyPacks;
	}

	public void PurchaseProduct(string productId){
		Controller.InitiatePurchase(productId);
	}


	

	#region Unity Store callbacks

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions){
		
		Controller = controller;
		Extensions = extensions;


		// Builds one CurrencyPack per store product, keeping its store id, localized price and
		// currency code.
		Product[] products = controller.products.all;
		_currencyPacks = new CurrencyPack[products.Length];
		for(int i = 0;i < products.Length;i++){

			Product p = products[i];

			string nameKey = string.Empty;
			string descriptionKey = string.Empty;
			// Only the three known pack ids get name and description keys; any other product keeps
			// empty keys.
			switch(p.definition.storeSpecificId){
			case HUNDREDPOINT_PACK_PRODUCT_ID:
				nameKey = "Item.100Points";
				descriptionKey = "Item.100PointsPack";
				break;
			case FIVEHUNDREDPOINT_PACK_PRODUCT_ID:
				nameKey = "Item.500Points";
				descriptionKey = "Item.500PointsPack";
				break;
			case THOUSANDPOINT_PACK_PRODUCT_ID:
				nameKey = "Item.1000Points";
				descriptionKey = "Item.1000PointsPack";
				break;
			}


			_currencyPacks[i] = new CurrencyPack( nameKey , descriptionKey, p.definition.storeSpecificId, p.metadata.localizedPrice, p.metadata.localizedPriceString, p.metadata.isoCurrencyCode, false);

		}

		// Orders the packs by CurrencyPack's own comparison before listeners redraw.
		System.Array.Sort(_currencyPacks);
		_currencyPackLoaded = true;
		if(CurrencyPacksChangeHandler != null){
			CurrencyPacksChangeHandler();
		}
	}


	public void OnInitializeFailed(InitializationFailureReason error){
		
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e){

		Debug.LogError("transaction id = "+e.purchasedProduct.transactionID);
		Debug.LogError("receipt = "+ e.purchasedProduct.receipt );


		// Logs the transaction id and receipt, then reports the purchase complete to the store.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product i, PurchaseFailureReason p){
		
	}
	

	#endregion

	private string RemoveLastParentheses(string input){
		// Cuts at the last opening parenthesis, so "Gold (USD)" becomes "Gold "; a parenthesis at
		// index 0, or none at all, leaves the input unchanged.
		int open = input.LastIndexOf("(");
		if(open>0 ){
			return input.Substring(0 , open);
		}else{
			return input;
		}
	}

	private decimal RemoveNonNumeric(string input){
		// Strips everything but digits and dots, so "$1,299.00" becomes "1299.00" and parses as
		// 1299.00.
		Regex rgx = new Regex("[^0-9.]");
		string result = rgx.Replace(input, string.Empty);
		return decimal.Parse(result);
	}

}
