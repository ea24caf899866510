/*
 * Merges several named text dictionaries into one lookup keyed by lower-cased key. Every add or
 * remove updates the stored dictionaries and their order in dictionaryNames, then
 * RecalculateCurrentLanguageTexts rebuilds three views: each key's resolved text, the key its
 * reference chain ended at, and the dictionary that supplied it. Dictionaries are merged in
 * dictionaryNames order, so for a shared key the text from the later one wins. Get returns the
 * resolved text with optional {name} placeholders filled in.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationHandler
{
    /// <summary>
    /// Order in which dictionaries were first added. It decides which one wins when two define the
    /// same key.
    /// </summary>
    private List<string> dictionaryNames = new List<string>();
    private Dictionary<string, Dictionary<string, string>> m_LanguageTextsOfDictionaries = new Dictionary<string, Dictionary<string, string>>();

    private Dictionary<string, string> m_CurrentLanguageTexts = new Dictionary<string, string>();
    private Dictionary<string, string> m_CurrentReferencedKeys = new Dictionary<string, string>();
    private Dictionary<string, string> m_CurrentDictionaryOfKeys = new Dictionary<string, string>();

    public void AddLanguageTexts(Dictionary<string, Dictionary<string, string>> languageTextsOfDictionaries)
    {
        foreach (string dictionaryName in languageTextsOfDictionaries.Keys)
        {
            AddLanguageTextsNoRecalculate(dictionaryName, languageTextsOfDictionaries[dictionaryName]);
        }
        RecalculateCurrentLanguageTexts();
    }

    public void AddLanguageTexts(string topic, Dictionary<string, string> languageTexts)
    {
        AddLanguageTextsNoRecalculate(topic, languageTexts);
        RecalculateCurrentLanguageTexts();
    }

    public void RemoveAllLanguageTexts()
    {
        // The names are copied because each removal also removes the name from dictionaryNames,
        // which the loop would otherwise be walking.
        RemoveLanguageTexts(new List<string>(this.dictionaryNames));
    }

    public void RemoveLanguageTexts(List<string> dictionaryNames)
    {
        foreach (string dictionaryName in dictionaryNames)
        {
            RemoveLanguageTextsNoRecalculate(dictionaryName);
        }
        RecalculateCurrentLanguageTexts();
    }

    public void RemoveLanguageTexts(string dictionaryName)
    {
        RemoveLanguageTextsNoRecalculate(dictionaryName);
        RecalculateCurrentLanguageTexts();
    }

    /// <summary>
    /// An unknown key gives an empty string. A null key throws on ToLower.
    /// </summary>
    public string Get(string key, Dictionary<string, string> variables = null)
    {
        string result = string.Empty;
        string lowerKey = key.ToLower();
        if (!string.IsNullOrEmpty(lowerKey) && m_CurrentLanguageTexts.ContainsKey(lowerKey))
        {
            result = m_CurrentLanguageTexts[lowerKey];
        }
        if (!string.IsNullOrEmpty(result) && variables != null)
        {
            foreach (string variableName in variables.Keys)
            {
                // The match ignores case, and only the first occurrence of each placeholder is
                // replaced.
                int index = result.ToLower().IndexOf("{" + variableName.ToLower() + "}");
                // This is the position of the closing brace. In "Hi {name}!", index 3 plus length
                // 4 plus 1 gives 8, the "}". The result is "Hi " plus the value plus the text from
                // 9 onward, "!".
                int indexEnd = index + variableName.Length + 1;
                if (index >= 0 && indexEnd < result.Length)
                {
                    string newResult = string.Empty;
                    if (index > 0)
                    {
                        newResult = result.Substring(0, index);
                    }
                    newResult += variables[variableName];
                    if (indexEnd < result.Length - 1)
                    {
                        newResult += result.Substring(indexEnd + 1);
                    }
                    result = newResult;
                }
            }
        }
        return result;
    }

    public Dictionary<string, string> GetLanguageTexts()
    {
        // These return the live internal dictionaries, which are cleared and refilled on every
        // recalculation.
        return m_CurrentLanguageTexts;
    }

    public Dictionary<string, string> GetReferencedKeys()
    {
        return m_CurrentReferencedKeys;
    }

    public Dictionary<string, string> GetDictionaryOfKeys()
    {
        return m_CurrentDictionaryOfKeys;
    }

    /// <summary>
    /// Every known key has an entry, mapping to itself when it has no reference. An unknown key is
    /// returned exactly as passed, casing included.
    /// </summary>
    public string GetReferencedKey(string key)
    {
        string result = key;
        string lowerKey = key.ToLower();

        if (m_CurrentReferencedKeys.ContainsKey(lowerKey))
        {
            result = m_CurrentReferencedKeys[lowerKey];
        }
        return result;
    }

    public string GetDictionaryOfKey(string key)
    {
        string result = string.Empty;
        string lowerKey = key.ToLower();

        if (m_CurrentDictionaryOfKeys.ContainsKey(lowerKey))
        {
            result = m_CurrentDictionaryOfKeys[lowerKey];
        }
        return result;
    }

    private void RemoveLanguageTextsNoRecalculate(string dictionaryName)
    {
        if (m_LanguageTextsOfDictionaries.ContainsKey(dictionaryName))
        {
            m_LanguageTextsOfDictionaries.Remove(dictionaryName);
        }
        dictionaryNames.Remove(dictionaryName);
    }

    private void AddLanguageTextsNoRecalculate(string dictionaryName, Dictionary<string, string> languageTexts)
    {
        if (languageTexts != null)
        {
            // Replaces the whole dictionary stored under this name but keeps its original position
            // in the merge order. A null argument is ignored, so any earlier texts stay.
            m_LanguageTextsOfDictionaries[dictionaryName] = languageTexts;

            if (!dictionaryNames.Contains(dictionaryName))
            {
                dictionaryNames.Add(dictionaryName);
            }
        }

    }

    private void RecalculateCurrentLanguageTexts()
    {
        m_CurrentLanguageTexts.Clear();
        m_CurrentReferencedKeys.Clear();
        m_CurrentDictionaryOfKeys.Clear();

        Dictionary<string, string> newTexts = new Dictionary<string, string>();

        foreach (string dictionaryName in dictionaryNames)
        {
            if (m_LanguageTextsOfDictionaries.ContainsKey(dictionaryName))
            {
                Dictionary<string, string> texts = m_LanguageTextsOfDictionaries[dictionaryName];
                foreach (string key in texts.Keys)
                {
                    // Keys are lower-cased, so "Title" and "TITLE" collide and the later one wins.
                    string keyLower = key.ToLower();
                    newTexts[keyLower] = texts[key];
                    m_CurrentDictionaryOfKeys[keyLower] = dictionaryName;
                }
            }
        }

        foreach (string key in newTexts.Keys)
        {
            string value = newTexts[key];
            string referencedKey;
            string referencedValue;
            ResolveReferences(newTexts, key, value, out referencedKey, out referencedValue);

            m_CurrentLanguageTexts[key] = referencedValue;
            if (!string.IsNullOrEmpty(referencedKey))
            {
                m_CurrentReferencedKeys[key] = referencedKey;
                // A key that points to another key reports the dictionary of the chain's final
                // target.
                m_CurrentDictionaryOfKeys[key] = m_CurrentDictionaryOfKeys[referencedKey];
            }
        }
    }

    private static void ResolveReferences(Dictionary<string, string> dictionary, string key, string value,
        out string referencedKey, out string referencedValue)
    {
        // For a cycle where a is "{b}" and b is "{a}", resolving a reaches b's text "{a}" and
        // stops, since a is already visited. a then keeps "{a}" as literal text, with
        // referencedKey b.
        referencedKey = key;
        referencedValue = value;
        HashSet<string> visitedKeys = new HashSet<string> { key };

        // Follows chains such as "{b}" to b's text. A braced value naming no known key, or a key
        // already met on the chain, is kept as literal text.
        while (!string.IsNullOrEmpty(referencedValue) &&
               referencedValue.Length > 2 && referencedValue.Substring(0, 1) == "{" && referencedValue.Substring(referencedValue.Length - 1, 1) == "}")
        {
            // este truco es para dejar tal cual los textos de la forma {XXX}
            string newReferencedKey = referencedValue.Substring(1, referencedValue.Length - 2).ToLower();
            if (!dictionary.ContainsKey(newReferencedKey) || !visitedKeys.Add(newReferencedKey))
            {
                break;
            }
            referencedKey = newReferencedKey;
            referencedValue = dictionary[referencedKey];
        }
    }
}
