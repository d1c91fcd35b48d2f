using UnityEngine;

namespace MelriRia
{
	public class LocalizationManager
	{
		private static LocalizationManager instance = null;

		private LocalizationManager()
		{
		}
		
		public static LocalizationManager sharedManager
		{
			get
			{
				if (instance == null)
				{
					instance = new LocalizationManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// Gets the localized text for the specified key.
		/// key - The key which is used to search for the localized string.
		/// returns The localized string.
		/// </summary>
		public string GetTextValue(string rootLanguageText)
		{
			// Falls back to the key itself when SmartLocalization returns null, so callers always
			// get text to show.
			string localizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(rootLanguageText);
			if(localizedText != null)
			{
				return localizedText;
			}
			else
			{
				return rootLanguageText;
			}
		}
		
		/// <summary>
		/// Gets if the specified language is supported by SmartLocalization. 
		/// LanguageCode - Language Code to check for.
		/// returns Language is supported.
		/// </summary>
		public bool IsLanguageSupported(string LanguageCode)
		{ 
			return SmartLocalization.LanguageManager.Instance.IsLanguageSupported(LanguageCode);
		}

		/// <summary>
		/// Gets the current loaded language code.
		/// returns The loaded language.
		/// </summary>
		public string LoadedLanguage
		{
			get
			{			
				return SmartLocalization.LanguageManager.Instance.LoadedLanguage;
			}
		}
		
		/// <summary>
		/// Changes the language, text and fonts.
		/// LanguageCode - New language to load.
		/// </summary> 
		public void ChangeLanguage(string LanguageCode)
		{ 
			SmartLocalization.LanguageManager.Instance.ChangeLanguage(LanguageCode);
		}

		public string GetSystemLanguageEnglishName()
		{
			return SmartLocalization.LanguageManager.Instance.GetSystemLanguageEnglishName();
		}
	}
}
