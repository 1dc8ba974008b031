/*
 * A horizontal slider for the bot level. The handle's x position between leftLimit and rightLimit
 * maps linearly to a level from 0 to _maxLevel. Start places the handle from the saved level,
 * Update records the mouse x each frame for dragging, and releasing the handle saves the level and
 * reports it through AllSettingsScript.
 */
using UnityEngine;

public class ComputerLevelSlider : MonoBehaviour {
	private float x = 0;
	private SpriteRenderer _spriteRenderer;
	public Sprite _SliderUp;
	public Sprite _SliderDown;
	public GameObject _Glow;
	public ButtonSound _AudioPitch;
	public AllSettingsScript _allSettings;
	public Transform leftLimit;
	public Transform rightLimit;

	public float _maxLevel = 49;
	// Use this for initialization
	void Start () {
		_Glow.SetActive(false);
		_spriteRenderer = GetComponent<SpriteRenderer>();
		float level = PreferenceHelper.GetBotLevel();
		if(level > _maxLevel){
			level = _maxLevel;
		} else if(level < 0){
			level = 0;
		}
		// The clamped level is turned into a position: with _maxLevel 49, level 0 sits at
		// leftLimit and level 49 at rightLimit.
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
		// The handle is clamped to the limits, so the level worked out on release stays between 0
		// and _maxLevel.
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

		// The cast truncates the value. For example, a handle 60% of the way along gives 49 * 0.6
		// = 29.4, which becomes level 29.
		int level = (int) (_maxLevel * ((transform.position.x - leftLimit.position.x)/(rightLimit.position.x - leftLimit.position.x)));
		PreferenceHelper.SaveBotLevel(level);
		_allSettings.SetBotLevel(level); //Level is 0based, 0 = Level 1
	}
}
