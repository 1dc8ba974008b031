using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game against three bots: the host's table loaded without a multiplayer client, so the
/// connector takes its single-player branch and resumes the saved game.
/// </summary>
public class SinglePlayerButton : MonoBehaviour {

	void OnMouseUpAsButton()
	{
		MultiServerConnector._loadGame = true;
		SceneManager.LoadScene("04HostMultiGamePlay4");
	}
}
