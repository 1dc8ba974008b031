/*
 * Passes a completed click on this object's collider to the edit-account panel's
 * SendUpdateAccount.
 */
using UnityEngine;

public class EditAccountButton : MonoBehaviour {

    public EditAccountPanelScript _editAccountPanel;

    // Use this for initialization
    void Start () {
    	 
    }
    
    void OnMouseUpAsButton()
	{
        _editAccountPanel.SendUpdateAccount();
    }
}
