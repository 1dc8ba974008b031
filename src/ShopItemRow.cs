/*
 * Fills one shop row either with a points-priced item or with a currency pack, and points its
 * BuyButton at whichever one it shows.
 */
using UnityEngine;
using SmartLocalization;

public class ShopItemRow : MonoBehaviour {

	public TextMesh _nameMesh;
	public TextMesh _descriptionMesh;

	public TextMesh _priceMesh;
	public TextMesh _qtyMesh;


	public SpriteRenderer _image;
	public GameObject _coinImage;

	public BuyButton _buyButton;
	public TextMesh _currencyText;

	public GameObject _loadingMesh;


	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetShopItem(PregameItemObject item){
		_nameMesh.GetComponent<AlrilioLocalizeTextMesh>().UpdateLocalizedKey(item.nameKey);
		_descriptionMesh.GetComponent<AlrilioLocalizeTextMesh>().UpdateLocalizedKey(item.descriptionKey);

		_image.sprite = item.sprite;
		_image.gameObject.SetActive(true);
		_coinImage.SetActive(false);

		_priceMesh.gameObject.SetActive(true);
		_priceMesh.text = (item.pointsCost)+"";
		// Points items use this price color and the currency label Points.
		_priceMesh.color = new Color(1.0f, 0.7490196f,0.0f,1.0f);

		_currencyText.gameObject.SetActive(true);
		_currencyText.text = "Points";

		_buyButton.gameObject.SetActive(true);
		_buyButton._itemObj = item;
		// Only one of item and pack is set at a time, so BuyButton opens the right purchase.
		_buyButton._currencyPack = null;

		_loadingMesh.SetActive(false);
	}

	public void SetCurrenyPack(CurrencyPack item){
		_nameMesh.GetComponent<AlrilioLocalizeTextMesh>().UpdateLocalizedKey(item.nameKey);
		_descriptionMesh.GetComponent<AlrilioLocalizeTextMesh>().UpdateLocalizedKey(item.descriptionKey);
		
		_image.gameObject.SetActive(false);
		_coinImage.SetActive(true);

		_priceMesh.color = new Color(0.0f, 0.5647059f,0.02745098f,1.0f);

		// A placeholder pack hides the price, the currency label and the buy button, and shows the
		// loading object instead.
		if(item.placeHolder){
			_priceMesh.gameObject.SetActive(false);
			_currencyText.gameObject.SetActive(false);
			_buyButton.gameObject.SetActive(false);
			_loadingMesh.SetActive(true);
		}else{
			_priceMesh.gameObject.SetActive(true);
			// Uses the pack's preformatted price text rather than a number.
			_priceMesh.text = (item.formattedPrice);
			_currencyText.gameObject.SetActive(true);
			_currencyText.text = item.currency;
			
			_buyButton.gameObject.SetActive(true);
			_buyButton._itemObj = null;
			// The item is cleared so that BuyButton treats this row as a currency pack.
			_buyButton._currencyPack = item;

			_loadingMesh.SetActive(false);
		}

	}
}
