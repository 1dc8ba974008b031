using UnityEngine;

/// <summary>
/// The background music, played at the saved music level.
/// </summary>
public class MusicControlScript : MonoBehaviour {
	public AudioSource _music;

	void Start () {
		SetMusicVolume (PreferenceHelper.GetMusicLevel ());
	}

	public void SetMusicVolume (float level) {
		_music.volume = level;
	}
}
