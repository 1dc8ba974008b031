/*
 * Drives the chat menu through the animator's "HIT" flag. Start caches the Animator and finds the
 * "0AudioBucket" object, creating an empty one with that name if none exists. A new message plays
 * a clip with random volume and pitch inside the set ranges.
 */
using UnityEngine;

public class ChatMenuScript : MonoBehaviour {

	public AudioClip _SoundClip;
	GameObject _AudioBucket;
	Animator _Anim;

	public ChatMenuButton chatMenuButton1;
	public ChatMenuButton chatMenuButton2;
	
	/// <summary>
	/// Min and max start equal, so the volume stays at 0.6 until one of them is changed.
	/// </summary>
	public float maxVol = 0.6f;
	public float minVol = 0.6f;
	public float maxDis = 20.0f;
	public float minDis = 10.0f;
	public float _PitchLo = 1.0f;
	public float _PitchHi = 1.0f;

	// Use this for initialization
	void Start(){

		_Anim = GetComponent<Animator>();

		_AudioBucket = GameObject.Find ("0AudioBucket");
		if (_AudioBucket == null){
			GameObject g = new GameObject();
			g.name = "0AudioBucket";
			_AudioBucket = g;
		}
	}

	public void ShowChatWindow(){
		_Anim.SetBool("HIT", true);
		chatMenuButton1.StopBlinking();
		chatMenuButton2.StopBlinking();
	}

	public void HideChatWindow(){
		_Anim.SetBool("HIT", false);
	}

	public void GotNewMessage(){
		AudioManager.Instance().PlayCLipAtPointwPitch(this.gameObject, _SoundClip, transform.position, Random.Range(minVol, maxVol), Random.Range(_PitchLo, _PitchHi), maxDis, minDis);
		// The buttons blink only while the window is closed, and ShowChatWindow stops them.
		if (_Anim.GetBool("HIT") == false){
			chatMenuButton1.StartBlinking ();
			chatMenuButton2.StartBlinking ();
		}
	}
}
