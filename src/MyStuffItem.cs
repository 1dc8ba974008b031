/*
 * Shows how many of one item the player owns, hiding the count tag and switching to the grayscale
 * material when the count is 0.
 */
using UnityEngine;

public class MyStuffItem : MonoBehaviour {

	public int _itemID;
	public GameObject _inventoryTag;
	public TextMesh _inventoryText;
	public SpriteRenderer _imageRenderer;

	public Material _grayScaleMaterial;
	public Material _fullColorMaterial;

	void Awake(){
		// Takes the renderer on this object as a SpriteRenderer before Refresh uses it.
		_imageRenderer = (SpriteRenderer) this.gameObject.GetComponent<Renderer>();
		Refresh();
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void Refresh(){
		int amount = ItemManager.Instance().Inventory(_itemID);
		if(amount == 0){
			_inventoryTag.SetActive(false);
			greyScale();
		}else{
			_inventoryTag.SetActive(true);
			fullColor();
		}
		_inventoryText.text = amount+"";
	}

	public void fullColor(){
		_imageRenderer.material = _fullColorMaterial;
	}

	public void greyScale(){
		_imageRenderer.material = _grayScaleMaterial;
	}
}
