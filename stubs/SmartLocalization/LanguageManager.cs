// Small working replacement of SmartLocalization's LanguageManager: looks strings up in Resources/SmartLocalization/Language.<code>.json
// (a flat {"key": "text"} object, read through Resources.Load<TextAsset>); English ("en") is loaded first.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        const string DefaultLanguage = "en";
        const string ResourceFolder = "SmartLocalization/Language.";

        static LanguageManager instance;

        // Language code -> its texts, or null when no file ships for it; asked every frame by ResourceManager, so kept.
        static readonly Dictionary<string, Dictionary<string, string>> loadedFiles = new Dictionary<string, Dictionary<string, string>>();

        Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.ChangeLanguage(DefaultLanguage);
                }
                return instance;
            }
        }

        public string LoadedLanguage { get; private set; }

        // Returns null for an unknown key.
        public string GetTextValue(string key)
        {
            string text;
            return key != null && texts.TryGetValue(key, out text) ? text : null;
        }

        public bool IsLanguageSupported(string languageCode)
        {
            return Load(languageCode) != null;
        }

        public void ChangeLanguage(string languageCode)
        {
            Dictionary<string, string> loaded = Load(languageCode);
            if (loaded == null)
            {
                Debug.LogError("SmartLocalization: language is not supported: " + languageCode);
                return;
            }
            texts = loaded;
            LoadedLanguage = languageCode;
        }

        // The English name of the device language, e.g. "English" or "German".
        public string GetSystemLanguageEnglishName()
        {
            try
            {
                string iso = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                return iso == "iv" ? "English" : CultureInfo.GetCultureInfo(iso).EnglishName;
            }
            catch (CultureNotFoundException)
            {
                return "English";
            }
        }

        static Dictionary<string, string> Load(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode)) return null;
            Dictionary<string, string> file;
            if (!loadedFiles.TryGetValue(languageCode, out file))
            {
                TextAsset asset = Resources.Load<TextAsset>(ResourceFolder + languageCode);
                file = asset == null ? null : JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
                loadedFiles[languageCode] = file;
            }
            return file;
        }
    }
}
