/*
 * Routes changes from the settings controls. Cards-left and bot-level changes are raised as
 * events, and each event fires only when a handler is subscribed. The music level is saved to
 * preferences and applied to the music control. Start applies the saved language.
 */
using UnityEngine;

public class AllSettingsScript : MonoBehaviour {

	public MusicControlScript _musicControl;
	// Use this for initialization
	void Start () {
		SmartLocalization.LanguageManager.Instance.ChangeLanguage (PreferenceHelper.GetLanguageKey ());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetCardsLeft(bool on){
		if(CardsLeftChanged != null){
			CardsLeftChanged(on);
		}
	}

	public void SetBotLevel(int lvl){
		Debug.Log("level = " + lvl);
		if(BotLevelChanged != null){
			BotLevelChanged(lvl);
		}
	}
	public void SetMusicLevel(float lvl){
		PreferenceHelper.SaveMusicLevel(lvl);
		_musicControl.SetMusicVolume(lvl);
	}

	public event CardsLeftHandler CardsLeftChanged;
	public event BotLevelHandler BotLevelChanged;
}
