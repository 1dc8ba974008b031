using UnityEngine;

/// <summary>
/// Silences the music track while the win jingle plays, then brings it back at the music level.
/// </summary>
public class MuteTrigger : MonoBehaviour {
	public AudioSource _track;
	public float _muteTime = 4f;

	public void MuteTrack () {
		_track.volume = 0;
		Invoke ("UnmuteTrack", _muteTime);
	}

	void UnmuteTrack () {
		_track.volume = PreferenceHelper.GetMusicLevel ();
	}
}
