using UnityEngine;

/// <summary>
/// A coin of a win, made by CoinFactory with its _points: its prefab's animator carries it to the top bar,
/// where the points are added after _flightTime. On the score card (no points) it only plays the card's
/// sounds, called by the card's animation events.
/// </summary>
public class CoinScript : MonoBehaviour {
	public int _points;
	public float _flightTime = 1f;
	public AudioClip _SoundClip;
	public AudioClip _SoundClip2;
	public float _volume = 1f;

	void Start () {
		if (_points > 0) {
			Invoke ("Arrived", _flightTime);
		}
	}

	void Arrived () {
		CoinFactory.Instance ().CoinArrived (_points);
		Destroy (gameObject);
	}

	public void TriggerSound1 () {
		PlaySound (_SoundClip);
	}

	public void TriggerSound2 () {
		PlaySound (_SoundClip2);
	}

	void PlaySound (AudioClip clip) {
		AudioManager.Instance ().PlayCLipAtPointwPitch (gameObject, clip, transform.position, _volume, 1f, 20f, 10f);
	}
}
