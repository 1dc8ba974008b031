using UnityEngine;

public class LoadMenuScene : MonoBehaviour
{
	/// <summary>
	/// Debug script to load Menu scene
	/// </summary>
	// Use this for initialization
	void Start ()
	{	
		AlrilioLog.LogDebug("Load Menu Scene ");
		// Loads by build index, so it depends on the order of scenes in the build settings.
		UnityEngine.SceneManagement.SceneManager.LoadScene(1);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
