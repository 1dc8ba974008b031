using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game against three bots: the host's table loaded without a multiplayer client, so the
/// connector takes its single-player branch.
/// </summary>
public class SinglePlayerButton : MonoBehaviour {

	void OnMouseUpAsButton()
	{
		SceneManager.LoadScene("04HostMultiGamePlay4");
	}
}
