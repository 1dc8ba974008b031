using UnityEngine;

/// <summary>
/// Click on this collider submits the activation code.
/// </summary>
public class ActivateButton : MonoBehaviour
{
	public ActivationPanelScript _activationPanel;
	
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnMouseDown ()
	{
		_activationPanel.SendActivate();
	}
}
