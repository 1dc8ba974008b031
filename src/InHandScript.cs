using UnityEngine;

/// <summary>
/// The hand ("5inHAND"), parent of the player's card objects: put away at the end of a hand, back at the deal.
/// </summary>
public class InHandScript : MonoBehaviour {
	public void CardsOn () {
		gameObject.SetActive (true);
	}

	public void CardsOff () {
		gameObject.SetActive (false);
	}
}
