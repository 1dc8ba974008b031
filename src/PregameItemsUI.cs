using UnityEngine;

/// <summary>
/// Shows on a seat the power-ups it uses this hand.
/// </summary>
public class PregameItemsUI : MonoBehaviour {
	public UserPregameItems _items;

	/// <summary>
	/// itemIDs may be null: nothing used.
	/// </summary>
	public void SetUsingItems (int[] itemIDs) {
		if (itemIDs != null) {
			foreach (int id in itemIDs) {
				_items.SelectPregameObject (ItemManager.Instance ().ItemForID (id));
			}
		}
	}

	public void ResetItems () {
		_items.DeselectAllItems ();
	}
}
