/*
 * Toggle for the show-cards-left preference. Start reads the saved value and shows it. Each mouse
 * press flips the value, saves it, redraws the sprite, glow and pitch, and passes it to
 * AllSettingsScript, which raises CardsLeftChanged.
 */
using UnityEngine;

public class CardsLeftCheckbox : MonoBehaviour {

	public AllSettingsScript _allSettings;
	public Sprite _uncheckedSprite;
	public Sprite _checkedSprite;
	public GameObject _Glow;
	public ButtonSound _AudioPitch;
	SpriteRenderer _spriteRenderer;
	bool _showCardsLeft;

	// Use this for initialization
	void Start () {
		_Glow.SetActive(false);
		_showCardsLeft = PreferenceHelper.GetShowCardsLeft();
		_spriteRenderer = GetComponent<SpriteRenderer>();
		SetChecked(_showCardsLeft);
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Changes only the visuals and pitch. Saving and notifying happen in OnMouseDown, so calling
	/// this alone leaves the preference and the listeners unchanged.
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
		_showCardsLeft = !_showCardsLeft;
		Debug.Log("On Mouse Down cardsleft " + _showCardsLeft);
		PreferenceHelper.SaveShowCardsLeft(_showCardsLeft);
		SetChecked(_showCardsLeft);
		_allSettings.SetCardsLeft(_showCardsLeft);
	}
}
