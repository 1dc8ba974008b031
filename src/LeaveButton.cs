/*
 * Leaves the table, offering to save first when a local single-player game has auto-save off. In
 * that case it raises a Yes/No/Cancel alert with itself as the callback and returns. AlertCallback
 * then saves and leaves, only leaves, or does nothing. With auto-save on, the game saves without
 * asking, and any other game just leaves.
 */
using UnityEngine;

public class LeaveButton : AlertItemCallback
{
	public ServerConnector _server;
	AlertPanel _alertPanel;
	public PowerUpsPanelScript _powerUpsPanel;

	// Use this for initialization
	void Start ()
	{
		GameObject go = GameObject.Find ("0Alert");
		if (go) {
			_alertPanel = go.GetComponent<AlertPanel> ();
		} else {
			Debug.Log ("NO ALERT PANEL");
		}
	}

	// Update is called once per frame
	void Update ()
	{
	} 

	void OnMouseUpAsButton ()
	{       
		if (_server.getServerType() == ServerConnector.ServerType.MultiHost 
			&& ((MultiServerConnector)_server).isSinglePlayer()) {
			if (PreferenceHelper.GetAutoSave() == false) {
				if (_alertPanel) {
					_alertPanel.addAlert ("Alert.DoYouWantToSave", string.Empty, this, new string[] { "Alert.Yes", "Alert.No", "Alert.Cancel" });
					_alertPanel.Show ();	
					if (_powerUpsPanel._PanelisUp){
						_powerUpsPanel.HidePanel();
					}

				} else {
					Debug.Log ("Alert panel is null1!!");
				}
				return;		
			} else {
				((MultiServerConnector)_server).SaveGame();
			}
		}
		if (_powerUpsPanel._PanelisUp){
			_powerUpsPanel.HidePanel();
		}
		_server.leaveTable ();
	}

	public override void AlertCallback (int index)
	{
		// Indexes follow the button order given to addAlert: 0 is Yes, 1 is No, and anything else
		// is Cancel.
		if (index == 0) {
			((MultiServerConnector)_server).SaveGame ();
			_server.leaveTable ();
		} else if (index == 1) {
			_server.leaveTable ();
		} else {
			// Don't do anything
		}
	}
}
