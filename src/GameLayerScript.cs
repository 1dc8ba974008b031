using UnityEngine;

/// <summary>
/// The in-game layer of the table. HideInGameLayer puts away what a game left showing (_inGameObjects:
/// bubbles, played cards, turn bar, toast, messages); the game shows each again when it needs it.
/// </summary>
public class GameLayerScript : MonoBehaviour {
	public GameObject[] _inGameObjects;

	public void HideInGameLayer () {
		foreach (GameObject go in _inGameObjects) {
			go.SetActive (false);
		}
	}
}
