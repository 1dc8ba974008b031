using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Leaves the how-to-play menu and opens a topic at its first section. _HTP must be assigned, since
/// its menu is reached through it.
/// </summary>
public class HTP_TopicButton : MonoBehaviour {
    public HowToPlay_Script _HTP;
    public GameObject _Topic;
    public GameObject _Section1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseUpAsButton()
    {
        _HTP._HTPMenu.SetActive(false);
        _Topic.SetActive(true);
        _Section1.SetActive(true);
    }
}
