using UnityEngine;

public class ForgotPasswordButtonScript : MonoBehaviour {

    public ForgotPasswordPanelScript _forgotPasswordPanel;
    
    // Use this for initialization
    void Start () {
    	 
    }
    
    // Update is called once per frame
    void Update () {
        
    }
    
    void OnMouseDown()
    {
      
    }
    
    /// <summary>
    /// A click released over this collider triggers sending; the panel does the checks and the
    /// request.
    /// </summary>
    void OnMouseUpAsButton()
	{
        _forgotPasswordPanel.SendForgotPassword();
	}
}
