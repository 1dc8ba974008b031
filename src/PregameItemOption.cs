/*
 * Represents one selectable item before a game. It shows the owned count, colored by whether it is
 * selected, and on click asks its PregameItemsGroup to select or deselect it. A selected item
 * shows one less than owned, since that unit will be used, and Consume then removes it from
 * ItemManager. Tapping an item with none owned opens the shop through the object named 1TopBar.
 */
using UnityEngine;

public class PregameItemOption : MonoBehaviour {
	//the item that we sell from the shop
	public int _itemID;
	public PregameItemsGroup _itemGroup;
	

	public GameObject _inventoryTag;
	public TextMesh _inventoryText;
	private bool selected ;


	public SpriteRenderer _imageRenderer;

	public Material fullColorMaterial;
	public Material halfColorMaterial;
	public Material grayScaleMaterial;

	private TopBarScript _topBarScript;

	void Awake(){
		GameObject topBar = GameObject.Find("1TopBar");
		
		if(topBar){
			_topBarScript = topBar.GetComponent<TopBarScript>();
		}



		_imageRenderer = (SpriteRenderer) this.gameObject.GetComponent<Renderer>();
		SetSelected(false);
		Refresh();
	}

	void Update(){
		
	}


	public void Refresh(){
		int amount = ItemManager.Instance().Inventory(_itemID);

		if(amount == 0){
			// With none owned, the item is forced unselected and removed from the group; the
			// material is left unchanged here.
			selected = false;
			_inventoryTag.SetActive(false);
			_itemGroup.DeselectItem(this);
			_inventoryText.text = amount+"";
		}else{
			if(selected ){
				fullColor();
				_inventoryText.text = (amount -1)+"";
			}else{
				halfColor();
				_inventoryText.text = amount + "";
			}
			_inventoryTag.SetActive(true);

		}

	}

	public bool CanSelect(){
		return ItemManager.Instance().Inventory(_itemID) > 0;
	}

	public bool isSelected(){
		return selected;
	}
	//used by powerups panel
	public void SetSelected(bool iselected){
		selected = iselected;
		if(selected){
			// With 3 owned, selecting shows 2.
			_inventoryText.text = (ItemManager.Instance().Inventory(_itemID) -1 )+"";
			fullColor();
		}else{
			if(ItemManager.Instance().Inventory(_itemID) == 0){
				greyScale();
			}else{
				_inventoryText.text = ItemManager.Instance().Inventory(_itemID)+"";
				halfColor();
			}
		}
	}

	public void fullColor(){
		_imageRenderer.material = fullColorMaterial;
	}
	
	public void halfColor(){
		_imageRenderer.material = halfColorMaterial;
	}

	public void greyScale(){
		// Logs the object's name instead of throwing when the renderer is missing.
		if(_imageRenderer == null){
			Debug.LogError("image renderer is null "+gameObject.name);
		}else{
			_imageRenderer.material = grayScaleMaterial;
		}
	}
	
	void OnMouseUpAsButton(){
		if(CanSelect()){
			if(selected){
				_itemGroup.DeselectItem(this);
			}else{
				_itemGroup.SelectItem(this);
			}
		}else if(ItemManager.Instance().Inventory(_itemID) == 0){
			//if runs out of item
			if(_topBarScript){
				_topBarScript.showShop();
			}
		}
	}

	public void Consume(){
		Debug.Log("consume me? "+_itemID);
		// Only a selected item takes one unit from the inventory.
		if(selected){
			ItemManager.Instance().UsedItem(_itemID);
		}
	}


}
