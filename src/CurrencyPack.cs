/*
 * Holds one purchasable currency pack: its localization keys, product ID, currency amount and
 * display price. CompareTo orders packs by currency amount, so sorting a list of packs puts the
 * smallest amount first.
 */
using UnityEngine;
using SmartLocalization;

public class CurrencyPack : System.IComparable {
	public string nameKey;
	public string descriptionKey;
	public string itemid;
	public decimal numberOfCurrency;
	public string formattedPrice;
	public string currency;
	public bool placeHolder;
    public CurrencyPack (string nameKey, string descriptionKey, string itemid, decimal numberOfCurrency, string formattedPrice, string currency, bool placeHolder)
	{
		this.nameKey = nameKey;
		this.descriptionKey = descriptionKey;
		this.itemid = itemid;
		this.numberOfCurrency = numberOfCurrency;
		this.formattedPrice = formattedPrice;
		this.currency = currency;
		this.placeHolder = placeHolder;
	}

	public int CompareTo (object obj)
	{
		return numberOfCurrency.CompareTo ((obj as CurrencyPack).numberOfCurrency);
	}

}
