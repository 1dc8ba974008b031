using UnityEngine;

/// <summary>
/// Plays the sound effects, each on its own object under "0AudioBucket", at the saved sound-effects level
/// (silent when muted). A clip's object goes when the clip ends, unless it loops: then its caller destroys it.
/// </summary>
public class AudioManager : MonoBehaviour {
	private static AudioManager instance;

	public static AudioManager Instance () {
		if (!instance) {
			instance = new GameObject ("0AudioBucket").AddComponent<AudioManager> ();
		}
		return instance;
	}

	public GameObject PlayCLipAtPointwPitch (GameObject owner, AudioClip clip, Vector3 position, float volume, float pitch, float maxDistance, float minDistance, bool loop = false) {
		GameObject go = new GameObject (clip.name);
		go.transform.parent = transform;
		go.transform.position = position;
		AudioSource source = go.AddComponent<AudioSource> ();
		source.clip = clip;
		source.volume = PreferenceHelper.GetMute () ? 0 : volume * PreferenceHelper.GetSoundFxLevel ();
		source.pitch = pitch;
		source.maxDistance = maxDistance;
		source.minDistance = minDistance;
		source.loop = loop;
		source.Play ();
		if (!loop) {
			Destroy (go, clip.length);
		}
		return go;
	}
}
