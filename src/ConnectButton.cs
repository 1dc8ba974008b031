using UnityEngine;

public class ConnectButton : MonoBehaviour {
    // Use this for initialization
    void Start () {
    	 
    }
    
    // Update is called once per frame
    void Update () {
        
    }
    
    /// <summary>
    /// A click released over this collider opens the shared login overlay.
    /// </summary>
    void OnMouseUpAsButton()
	{
        AlertPanel.Instance()._loginOverlayPanel.gameObject.SetActive(true);
    }
}
