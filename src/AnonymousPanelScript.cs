using UnityEngine;
using MiniJSON;

/// <summary>
/// Shows the current alias each time the panel is enabled.
/// </summary>
public class AnonymousPanelScript : MonoBehaviour {
	public TextMesh usernameMesh;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnEnable()
	{
		usernameMesh.text = Big2PhotonClient.Instance()._alias;
	}
}
