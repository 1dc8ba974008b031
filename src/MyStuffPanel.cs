/*
 * Lists the player's items and redraws them whenever ItemManager reports an inventory change while
 * this panel is enabled.
 */
using UnityEngine;

public class MyStuffPanel : AlrilioScrollViewListener {
	
	public MyStuffItem[] items;
	public MyStuffRow[] myItemRows;
	public AlrilioScrollView _scrollPanel;


	void Awake(){
		_scrollPanel._listener = this;
	}

	void Start(){
	}

	void Update(){
	}

	void OnDisable(){
		ItemManager.Instance()._inventoryChangeHandler -= RefreshInventory;
	}

	void OnEnable(){
		// Paired with OnDisable so that only an enabled panel listens; the immediate refresh picks
		// up changes made while the panel was hidden.
		ItemManager.Instance()._inventoryChangeHandler += RefreshInventory;
		RefreshInventory();
	}

	public void RefreshInventory(){
		foreach(MyStuffItem item in items){
			item.Refresh();
		}
	}

	public override void ScrollViewMoved(Transform t){
		myItemRows[2].setInscreen(t.localPosition.y);

		// Row 3 is active only while y is above 3.5.
		if(t.localPosition.y > 3.5){
			myItemRows[3].gameObject.SetActive(true);
			myItemRows[3].setInscreen(t.localPosition.y);
		}else{
			myItemRows[3].gameObject.SetActive(false);
		}
	}


}
