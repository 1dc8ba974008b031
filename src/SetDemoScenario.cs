/*
 * On click, stores this button's scenario on the demo connector and then raises the table
 * background, with or without the fade depending on _noFade.
 */
using UnityEngine;

public class SetDemoScenario : MonoBehaviour {

    public TableBackgroundControl _BGFill;
    public DemoServerConnector _demoServer;
    public DemoServerConnector.DemoScenario scenario;
    public bool _noFade;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseUpAsButton()
    {
        // Assigned before the background changes, so the connector already holds the new scenario.
        _demoServer.scenario = scenario;
        if (_noFade)
        {
            _BGFill.TurnBackgroundOnNoFade();
        }
        else
        {
            _BGFill.TurnBackgroundOn();
        }
    }
}
