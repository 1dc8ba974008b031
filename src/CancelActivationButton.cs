using UnityEngine;

/// <summary>
/// Click closes the activation panel without sending.
/// </summary>
public class CancelActivationButton : MonoBehaviour
{
	public ActivationPanelScript _activationPanel;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnMouseDown ()
	{
		_activationPanel.DismissActivationView ();
	}
}
