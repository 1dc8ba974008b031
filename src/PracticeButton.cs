/*
 * Starts practice mode fresh: clears the static load flag, then loads the scene.
 */
using UnityEngine;

public class PracticeButton : MonoBehaviour {

	void Update () {
	}

	void OnMouseDown () {    
		MultiServerConnector._loadGame = false;
		UnityEngine.SceneManagement.SceneManager.LoadScene("09PractiseMode");
    }



}
