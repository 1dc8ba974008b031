using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the how-to-play scene by name, so the scene must be in the build list.
/// </summary>
public class HTP_HTPMenuButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseUpAsButton()
    {
        SceneManager.LoadScene("07HowToPlay1");
    }
}
