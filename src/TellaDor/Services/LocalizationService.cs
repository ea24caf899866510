using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Texts of the chosen language by key, and the settings of the configured country.
    /// The language file is LocalizationPath + language + "_Lang.txt" (for example
    /// "Data/Localization/ES_ES_Lang.txt" under the data folder), one "key=value" (or
    /// "key&lt;TAB&gt;value") a line; empty lines and lines starting with '#' or "//" are skipped and
    /// "\n" in a value is a line break. Keys are case-insensitive and a value "{other_key}" refers
    /// to another key (see <see cref="LocalizationHandler"/>). Exercises add texts of their own,
    /// which override the global ones and can be searched.
    /// </summary>
    public class LocalizationService : ILocalizationService
    {
        private const string LanguageKey = "Configuration_Language";
        private const string CountryKey = "Configuration_Country";
        private const string DefaultLanguage = "EN";
        private const string GlobalDictionary = "global";
        private const string ExerciseDictionary = "exercise";

        private readonly IConfiguration _configuration;
        private readonly LocalizationDataSetting _localizationDataSetting;

        private readonly LocalizationHandler _handler = new LocalizationHandler();
        /// <summary>
        /// Texts from exercise localization files, by lowercase key.
        /// </summary>
        private readonly Dictionary<string, string> _exerciseTexts = new Dictionary<string, string>();
        /// <summary>
        /// Texts added one by one or as a dictionary (the exercise's locutions), by lowercase key.
        /// </summary>
        private readonly Dictionary<string, string> _addedTexts = new Dictionary<string, string>();

        private string _localizationPath;
        private LocalizationParams.TLocalization _localization = LocalizationParams.TLocalization.DEFAULT;

        public LocalizationService(IConfiguration configuration, [InjectOptional] LocalizationDataSetting localizationDataSetting)
        {
            _configuration = configuration;
            _localizationDataSetting = localizationDataSetting;
        }

        public string ServiceName => "TellaDor.Services.LocalizationService";
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// The language currently loaded, for example "EN" or "ES_ES".
        /// </summary>
        public string CurrentLanguage { get; private set; }

        /// <summary>
        /// The folder of the language files. Defaults to "Data/Localization/" under the data
        /// folder; a relative path is taken from the data folder.
        /// </summary>
        public string LocalizationPath
        {
            get
            {
                if (string.IsNullOrEmpty(_localizationPath))
                {
                    _localizationPath = Path.Combine(Application.dataPath, FileNames.localizationPath);
                }
                return _localizationPath;
            }
            set
            {
                _localizationPath = string.IsNullOrEmpty(value) || Path.IsPathRooted(value)
                    ? value
                    : Path.Combine(Application.dataPath, value);
            }
        }

        public void GlobalInitialization()
        {
            _localization = ReadLocalization();

            string language = null;
            if (_configuration == null || !_configuration.TryGetValue(LanguageKey, out language) || string.IsNullOrEmpty(language))
            {
                language = DefaultLanguage;
            }

            if (!LoadLanguage(language))
            {
                // A missing language file is not fatal: keys are then shown as they are.
                Debug.LogError($"{ServiceName} No localization file for language {language} in {LocalizationPath}");
            }

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// The text of the key in the current language; exercise texts come first. A key with no
        /// text is returned unchanged, so a missing text shows its key.
        /// </summary>
        public string Get(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            string text = _handler.Get(key);
            return string.IsNullOrEmpty(text) ? key : text;
        }

        /// <summary>
        /// The text of the key among the exercise's own texts only; empty when it has none.
        /// </summary>
        public string GetFromExercise(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            string lowerKey = key.ToLower();
            if (_addedTexts.TryGetValue(lowerKey, out string added))
            {
                return added;
            }
            return _exerciseTexts.TryGetValue(lowerKey, out string text) ? text : string.Empty;
        }

        public void AddText(string key, string text)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            _addedTexts[key.ToLower()] = text ?? string.Empty;
            RefreshExerciseTexts();
        }

        public void AddText(Dictionary<string, string> textsWithkeys)
        {
            if (textsWithkeys == null)
            {
                return;
            }
            foreach (var pair in textsWithkeys)
            {
                if (!string.IsNullOrEmpty(pair.Key))
                {
                    _addedTexts[pair.Key.ToLower()] = pair.Value ?? string.Empty;
                }
            }
            RefreshExerciseTexts();
        }

        /// <summary>
        /// Searches the exercise's texts. Locutions are the texts added with AddText; titles,
        /// descriptions and goals are the texts of the exercise files whose key names them
        /// ("title", "desc", "goal"). The expression is matched against the text, ignoring case.
        /// </summary>
        public List<KeyValuePair<string, string>> Search(string expression, SEARCH_TYPE searchType, SEARCH_METHOD searchMethod)
        {
            var result = new List<KeyValuePair<string, string>>();
            if (expression == null)
            {
                return result;
            }

            IEnumerable<KeyValuePair<string, string>> candidates;
            switch (searchType)
            {
                case SEARCH_TYPE.LOCUTIONS:
                    candidates = _addedTexts;
                    break;
                case SEARCH_TYPE.TITLES:
                    candidates = _exerciseTexts.Where(p => p.Key.Contains("title"));
                    break;
                case SEARCH_TYPE.DESCRIPTIONS:
                    candidates = _exerciseTexts.Where(p => p.Key.Contains("desc"));
                    break;
                default:
                    candidates = _exerciseTexts.Where(p => p.Key.Contains("goal"));
                    break;
            }

            foreach (var pair in candidates)
            {
                string text = pair.Value ?? string.Empty;
                bool match = searchMethod == SEARCH_METHOD.STARTS_WITH
                    ? text.StartsWith(expression, StringComparison.OrdinalIgnoreCase)
                    : text.IndexOf(expression, StringComparison.OrdinalIgnoreCase) >= 0;
                if (match)
                {
                    result.Add(pair);
                }
            }
            return result;
        }

        /// <summary>
        /// Adds the texts of an exercise localization file (same format as the language files).
        /// A missing file is logged and adds nothing.
        /// </summary>
        public void AddExerciseLocalizationFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError($"{ServiceName} Exercise localization file not found: {path}");
                return;
            }
            foreach (var pair in ParseTexts(File.ReadAllLines(path)))
            {
                _exerciseTexts[pair.Key.ToLower()] = pair.Value;
            }
            RefreshExerciseTexts();
        }

        /// <summary>
        /// Loads the texts of another language; exercise texts are kept. A language with no file
        /// leaves the current texts in place.
        /// </summary>
        public void SetCurrentLanguage(string language)
        {
            if (string.IsNullOrEmpty(language) || language == CurrentLanguage)
            {
                return;
            }
            if (!LoadLanguage(language))
            {
                Debug.LogError($"{ServiceName} No localization file for language {language} in {LocalizationPath}");
            }
        }

        /// <summary>
        /// The setting of type T for the configured country, or the default one when the country
        /// has none.
        /// </summary>
        public T GetSetting<T>() where T : ScriptableObject
        {
            if (_localizationDataSetting == null)
            {
                return null;
            }
            T setting = _localizationDataSetting.GetSetting<T>(_localization);
            if (setting == null && _localization != LocalizationParams.TLocalization.DEFAULT)
            {
                setting = _localizationDataSetting.GetSetting<T>(LocalizationParams.TLocalization.DEFAULT);
            }
            return setting;
        }

        public void Dispose()
        {
            _handler.RemoveAllLanguageTexts();
            _exerciseTexts.Clear();
            _addedTexts.Clear();
            IsServiceReady = false;
        }

        private LocalizationParams.TLocalization ReadLocalization()
        {
            string country = null;
            if (_configuration != null && _configuration.TryGetValue(CountryKey, out country) && !string.IsNullOrEmpty(country)
                && Enum.TryParse(country, true, out LocalizationParams.TLocalization localization)
                && Enum.IsDefined(typeof(LocalizationParams.TLocalization), localization))
            {
                return localization;
            }
            return LocalizationParams.TLocalization.DEFAULT;
        }

        private bool LoadLanguage(string language)
        {
            // The configuration names a language "ES-ES"; its file is named "ES_ES" (FileNames.spanish).
            string file = Path.Combine(LocalizationPath, language.Replace('-', '_') + FileNames.language_sufix);
            if (!File.Exists(file))
            {
                return false;
            }
            var texts = new Dictionary<string, string>();
            foreach (var pair in ParseTexts(File.ReadAllLines(file)))
            {
                texts[pair.Key] = pair.Value;
            }
            _handler.AddLanguageTexts(GlobalDictionary, texts);
            CurrentLanguage = language;
            // The exercise texts stay after the global ones, so they keep overriding them.
            RefreshExerciseTexts();
            return true;
        }

        private void RefreshExerciseTexts()
        {
            var texts = new Dictionary<string, string>(_exerciseTexts);
            foreach (var pair in _addedTexts)
            {
                texts[pair.Key] = pair.Value;
            }
            _handler.RemoveLanguageTexts(ExerciseDictionary);
            _handler.AddLanguageTexts(ExerciseDictionary, texts);
        }

        /// <summary>
        /// "key=value" or "key&lt;TAB&gt;value" lines; the first separator splits, so values may
        /// hold either.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> ParseTexts(IEnumerable<string> lines)
        {
            foreach (string rawLine in lines)
            {
                string line = rawLine.TrimStart('\uFEFF');
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#") || trimmed.StartsWith("//"))
                {
                    continue;
                }
                int separator = line.IndexOfAny(new[] { '=', '\t' });
                if (separator <= 0)
                {
                    continue;
                }
                string key = line.Substring(0, separator).Trim();
                string value = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
                if (key.Length > 0)
                {
                    yield return new KeyValuePair<string, string>(key, value);
                }
            }
        }
    }
}
