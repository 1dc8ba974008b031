/*
 * Feeds the shop list: rows start with the currency packs, followed by the shop items. A row index
 * past the packs is shifted down by the pack count to get an item ID; for example, with 3 packs,
 * row 5 shows item 2.
 */
using UnityEngine;

public class ShopTableDataSource : TableViewDataSource {

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    public override int NumberOfRows()
    {
		return ItemManager.Instance().GetNumberOfItems() + ItemManager.Instance().GetCurrencyPacks().Length;
    }

    public override void UpdateRow(GameObject rowObject, int rowIndex)
    {

		if(rowIndex < ItemManager.Instance().GetCurrencyPacks().Length)
		{
			ShopItemRow shopItemRow = rowObject.GetComponent<ShopItemRow> ();
			CurrencyPack iapProduct = ItemManager.Instance ().GetCurrencyPacks () [rowIndex];
			shopItemRow.SetCurrenyPack (iapProduct);
		}
		else
		{
			ShopItemRow shopItemRow = rowObject.GetComponent<ShopItemRow> ();
			shopItemRow.SetShopItem (ItemManager.Instance ().ItemForID (rowIndex - ItemManager.Instance ().GetCurrencyPacks ().Length));
		}
    }
}
