using UnityEngine;

/// <summary>
/// A button's click, played when it is pressed at pitch _Pitch (settings controls change it to tell their
/// state), through AudioManager at the sound-effects level.
/// </summary>
public class ButtonSound : MonoBehaviour {
	public AudioClip _SoundClip;
	public float _Pitch = 1f;

	void OnMouseDown () {
		Playsound ();
	}

	public void Playsound () {
		AudioManager.Instance ().PlayCLipAtPointwPitch (gameObject, _SoundClip, transform.position, 1f, _Pitch, 20f, 10f);
	}
}
