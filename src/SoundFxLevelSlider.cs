/*
 * A horizontal slider for sound-effect volume. The handle's x position between leftLimit and
 * rightLimit maps to a level from 0 to 0.85. Start places the handle from the saved level, and
 * Update records the mouse x for dragging. On release the level is saved straight to preferences,
 * without going through AllSettingsScript.
 */
using UnityEngine;

public class SoundFxLevelSlider : MonoBehaviour {
	private float x = 0;
	private SpriteRenderer _spriteRenderer;
	public Sprite _SliderUp;
	public Sprite _SliderDown;
	public GameObject _Glow;
	public ButtonSound _AudioPitch;
	public AllSettingsScript _allSettings;
	public Transform leftLimit;
	public Transform rightLimit;

	private float _maxLevel = .85f;

	// Use this for initialization
	void Start () {
		_Glow.SetActive(false);
		_spriteRenderer = GetComponent<SpriteRenderer>();
		float level = PreferenceHelper.GetSoundFxLevel();
		if(level > _maxLevel){
			level = _maxLevel;
		} else if(level < 0){
			level = 0;
		}
		// Level 0 sits at leftLimit and 0.85 at rightLimit, and saved values outside that range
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
		Vector3 xIs  = Camera.main.ScreenToWorldPoint(new Vector3(x, 0, 0));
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
		// For example, a handle a quarter of the way along gives 0.85 * 0.25 = 0.2125.
		float level = _maxLevel * ((transform.position.x - leftLimit.position.x)/(rightLimit.position.x - leftLimit.position.x));
		PreferenceHelper.SaveSoundFxLevel(level);
	}

}
