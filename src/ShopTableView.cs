using UnityEngine;

public class ShopTableView : TableView {

	// Use this for initialization
	void Start () {
		
		// Fills the table once on start; later changes to the items need another refresh.
		RefreshTable ();
	}
}
