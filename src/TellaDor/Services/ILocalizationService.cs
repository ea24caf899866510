/*
 * Declares the global, disposable localization service. Texts are looked up by key, added singly
 * or as a dictionary, searched by expression, and extended per exercise from a file. The current
 * language is set by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
	public interface ILocalizationService : IGlobalService, System.IDisposable
	{
		string LocalizationPath { get; set; }

        string Get(string key);
		string GetFromExercise(string key);
		void AddText(string key, string text);
		void AddText(Dictionary<string, string> textsWithkeys);
		List<KeyValuePair<string, string>> Search(string expression, SEARCH_TYPE searchType, SEARCH_METHOD searchMethod);
		void AddExerciseLocalizationFile(string path);

		void SetCurrentLanguage(string language);
		T GetSetting<T>() where T : ScriptableObject;
    }
}
