using UnityEngine;
using SmartLocalization;

public class LanguageEnButton : MonoBehaviour {
		
		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}
		
		void OnMouseUpAsButton ()
		{
				// Switches the UI language and passes the same key to PreferenceHelper.
				LanguageManager.Instance.ChangeLanguage("en");
				PreferenceHelper.SaveLanguageKey ("en");
		}
}
