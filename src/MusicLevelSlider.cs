/*
 * A horizontal slider for music volume. The handle's x position between leftLimit and rightLimit
 * maps to a level from 0 to 0.45. Start places the handle from the saved level, Update records the
 * mouse x for dragging, and releasing the handle sends the level to AllSettingsScript, which saves
 * it and applies it to the music.
 */
using UnityEngine;

public class MusicLevelSlider : MonoBehaviour {
	
	private float x = 0;
	private SpriteRenderer _spriteRenderer;
	public Sprite _SliderUp;
	public Sprite _SliderDown;
	public GameObject _Glow;
	public ButtonSound _AudioPitch;
	public AllSettingsScript _allSettings;
	public Transform leftLimit;
	public Transform rightLimit;

	private float _maxLevel = .45f;

	// Use this for initialization
	void Start () {
		_Glow.SetActive(false);
		_spriteRenderer = GetComponent<SpriteRenderer>();
		float level = PreferenceHelper.GetMusicLevel();
		if(level > _maxLevel){
			level = _maxLevel;
		} else if(level < 0){
			level = 0;
		}
		// Level 0 sits at leftLimit and 0.45 at rightLimit, and saved values outside that range
		// are clamped first.
		float newPos = ((level * (rightLimit.position.x - leftLimit.position.x)) / _maxLevel) + leftLimit.position.x;
		transform.position = new Vector3(newPos, transform.position.y, transform.position.z);
	}
	
	// Update is called once per frame
	void Update () {
		x = (Input.mousePosition.x);
	}

	void OnMouseDrag() {
		_spriteRenderer.sprite = _SliderDown;
		_AudioPitch._Pitch = 8.5f;
		_Glow.SetActive(true);
		Vector3 xIs  = Camera.main.ScreenToWorldPoint(new Vector3(x,0,0));
		if(xIs.x < leftLimit.position.x){
			transform.position = new Vector3(leftLimit.position.x, transform.position.y, transform.position.z);
		}else if(xIs.x > rightLimit.position.x){
			transform.position = new Vector3(rightLimit.position.x, transform.position.y, transform.position.z);
		}else{
			transform.position = new Vector3(xIs.x, transform.position.y, transform.position.z);
		}

	}

	void OnMouseUp() {
		Debug.Log("Drag Ended!");
		_spriteRenderer.sprite = _SliderUp;
		_AudioPitch._Pitch = 5.0f;
		_Glow.SetActive(false);

		// The level stays fractional. For example, a handle halfway along gives 0.45 * 0.5 =
		// 0.225.
		float level = _maxLevel * ((transform.position.x - leftLimit.position.x)/(rightLimit.position.x - leftLimit.position.x));
		_allSettings.SetMusicLevel(level);
	}
}
