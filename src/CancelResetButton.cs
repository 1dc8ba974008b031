using UnityEngine;

/// <summary>
/// Releasing on this collider closes the reset-score panel.
/// </summary>
public class CancelResetButton : MonoBehaviour
{
	public ResetPanelScript _resetPanel;
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseUpAsButton ()
	{
		_resetPanel.DismissResetScoreView ();
	}
}
