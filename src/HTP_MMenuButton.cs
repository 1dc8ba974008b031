using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Returns to the main menu scene by its build name; _HTP is not used here.
/// </summary>
public class HTP_MMenuButton : MonoBehaviour {

    public HowToPlay_Script _HTP;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseUpAsButton()
    {
        SceneManager.LoadScene("02Menu2_02");
    }
}
