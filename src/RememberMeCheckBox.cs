/*
 * Toggles a remember-me preference stored in PlayerPrefs and shows its state through the sprite,
 * the glow and the click sound's pitch.
 */
using UnityEngine;



public class RememberMeCheckBox : MonoBehaviour {

	public GameObject _Glow ;

	public ButtonSound _AudioPitch;

	public AllSettingsScript _allSettings;

	public Sprite _uncheckedSprite;
	public Sprite _checkedSprite;
	
	private SpriteRenderer _spriteRenderer;

	private bool _rememberMe;

	void Start () {
		_Glow.SetActive(false);
		_spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		// Any stored value other than 1, including a missing key that reads as 0, means unchecked.
		_rememberMe = PlayerPrefs.GetInt(PreferenceHelper.RememberMeKey) == 1;
		SetChecked(_rememberMe);
	}

	void Update () {

	}

	public void SetChecked(bool icheck){
		
		if(icheck){
			_spriteRenderer.sprite = _checkedSprite;

			// Checked plays the click at a pitch of 3.5, twice the unchecked 1.75.
			_AudioPitch._Pitch = 3.5f;

			_Glow.SetActive(true);
		}else{
			_spriteRenderer.sprite = _uncheckedSprite;
			
			_AudioPitch._Pitch = 1.75f;

			_Glow.SetActive(false);
		}
	}

	void OnMouseDown(){
		_rememberMe = ! _rememberMe;
		PlayerPrefs.SetInt(PreferenceHelper.RememberMeKey, _rememberMe ? 1 : 0);
		Debug.Log("On Mouse Down remember me "+_rememberMe);
		SetChecked(_rememberMe);
	}
}
