using UnityEngine;

public class PowerUpsDoneButton : MonoBehaviour {

	public PowerUpsPanelScript _panel;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnMouseUpAsButton(){
		_panel.HidePanel();
	}
}
