/*
 * Toggle for the auto-save preference. Start reads the saved value and shows it, and each mouse
 * press flips the value, saves it and updates the display.
 */
using UnityEngine;

public class AutoSaveCheckbox : MonoBehaviour {
	public Sprite _uncheckedSprite;
	public Sprite _checkedSprite;
	public GameObject _Glow;
	public ButtonSound _AudioPitch;
	SpriteRenderer _spriteRenderer;
	bool _autoSave;
	// Use this for initialization
	void Start () {
		_Glow.SetActive(false);
		_autoSave = PreferenceHelper.GetAutoSave();
		_spriteRenderer = GetComponent<SpriteRenderer>();
		SetChecked(_autoSave);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Changes only the sprite, glow and button-sound pitch, not _autoSave or the saved value. It
	/// needs Start to have run first so that _spriteRenderer is set.
	/// </summary>
	public void SetChecked(bool icheck){
		if(icheck){
			_spriteRenderer.sprite = _checkedSprite;
			_AudioPitch._Pitch = 3.5f;
			_Glow.SetActive(true);
		} else {
			_spriteRenderer.sprite = _uncheckedSprite;
			_AudioPitch._Pitch = 1.75f;
			_Glow.SetActive(false);
		}
	}

	void OnMouseDown(){
		_autoSave = !_autoSave;
		Debug.Log("On Mouse Down cardsleft " + _autoSave);
		PreferenceHelper.SaveAutoSave(_autoSave);
		SetChecked(_autoSave);
	}
}
