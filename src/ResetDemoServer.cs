using UnityEngine;

/// <summary>
/// Ends a demo: fades out the table backdrop, which brings the banner ad back, and resets the demo
/// server.
/// </summary>
public class ResetDemoServer : MonoBehaviour {

    public TableBackgroundControl _BGFill;
    public DemoServerConnector _demoServer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseUpAsButton()
    {
        _BGFill.TurnBackgroundOff();
        _demoServer.ResetDemo();
    }
}
