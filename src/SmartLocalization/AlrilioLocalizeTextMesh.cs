using UnityEngine;
/// <summary>
/// This component is for changing the text of a text label componenet based
/// on the LanguageManager and UI language.
/// </summary>
/// 

namespace SmartLocalization
{
	/// <summary>
	/// RequireComponent guarantees that the TextMesh fetched in Start exists.
	/// </summary>
	[RequireComponent(typeof(TextMesh))]
	public class AlrilioLocalizeTextMesh : MonoBehaviour
	{
		public delegate void TextMeshChanged(TextMesh textMesh);
		
		/// <summary>
		/// Raised after every text update, with the TextMesh that changed.
		/// </summary>
		public event TextMeshChanged textChangeHandler;
		/// <summary>
		/// text component of the UI Text.
		/// </summary>
		private TextMesh textObject;
		
		
		/// <summary>
		/// The key used for the language.
		/// </summary>
		public string localizedKey = "INSERT_KEY_HERE";
	
		

		/// <summary>
		/// Subscribing in Start and then applying the current language once makes the label correct
		/// from its first frame.
		/// </summary>
		void Start()
		{
			// Get and cache the text component
			textObject = this.GetComponent<TextMesh>();
		
			// Get a link to the language manager instance
			LanguageManager languageManager = LanguageManager.Instance;
		
			// Subscibe to LanguageChanged events to that the text changes when the language does.
			languageManager.OnChangeLanguage += OnChangeLanguage;
		
		
			// Set the current translation
			OnChangeLanguage(languageManager);	
		}
		
		void OnDestroy()
		{
			// Unsubscribes only while a manager still exists, e.g. when it is destroyed first at
			// shutdown.
			if(LanguageManager.HasInstance)
			{
				// Un-Register this method from the LanguageManager listeners
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
			}
		}   
		
	
		/// <summary>
		/// This method handles the changing of the UI text for the new language
		/// </summary>
		/// <param name="languageManager">
		/// A <see cref="LanguageManager"/> that is the instance to the LanguageManager script.
		/// </param>
		void OnChangeLanguage(LanguageManager languageManager)
		{
			// Before Start there is no cached TextMesh, so a key set early through
			// UpdateLocalizedKey is only applied when Start runs.
			if(textObject == null)
			{
				return;
			}
			
			// Reads the current singleton rather than the manager passed in.
			textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
			
			if(textChangeHandler != null){
				textChangeHandler(textObject);
			}
		}	
		
		/// <summary>
		/// Updates the localized key of the UI Text and then triggers the
		/// change status to update the text.
		/// </summary>
		/// <param name="key">
		/// A <see cref="System.String"/>
		/// </param>
		public void UpdateLocalizedKey(string key)
		{
			localizedKey = key;
			
			// Update the text to the new key
			OnChangeLanguage(LanguageManager.Instance);
		}
		
	}
}
