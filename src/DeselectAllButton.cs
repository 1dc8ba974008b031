using UnityEngine;

/// <summary>
/// Clears every pregame item selection on the power-ups panel.
/// </summary>
public class DeselectAllButton : MonoBehaviour {
	
	public PowerUpsPanelScript _powerUpsPanel;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnMouseUpAsButton(){
		_powerUpsPanel.DeselectAll();
	}
}
