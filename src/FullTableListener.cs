/*
 * Loads the online gameplay scene once the Photon table is full. It checks at Start and again on
 * every join or property-change event from the shared client, whose event handler it subscribes to
 * at Start and leaves on destroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon.LoadBalancing;


public class FullTableListener : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
		Big2PhotonClient.Instance()._eventHandler += UpdateEventHandler;
        if (Big2PhotonClient.Instance().IsTableFull())
        {
            SceneManager.LoadScene("05OnlineGamePlay3");
        }
    }

    void OnDestroy() {
        // Unsubscribing stops the shared client from calling into this listener after it is
        // destroyed.
        Big2PhotonClient.Instance()._eventHandler -= UpdateEventHandler;

    }
	
	// Update is called once per frame
	void Update () {

    }

    public void UpdateEventHandler(ExitGames.Client.Photon.EventData photonEvent)
    {
        switch (photonEvent.Code)
        {

            case EventCode.Join:
            case EventCode.PropertiesChanged:
                if (Big2PhotonClient.Instance().IsTableFull())
                {
                    SceneManager.LoadScene("05OnlineGamePlay3");
                }
                break;
            default:
                break;
        }
    }

}
