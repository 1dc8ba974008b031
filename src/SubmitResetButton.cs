using UnityEngine;

public class SubmitResetButton : MonoBehaviour
{
	public ResetPanelScript _resetPanel;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// Forwards the click. ResetPanelScript picks the reset path from the login type.
	/// </summary>
	void OnMouseUpAsButton ()
	{
		_resetPanel.SendResetAccount ();
	}
}
