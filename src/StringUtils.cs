/*
 * String extensions for names and paths. They strip suffixes, extensions and paths, build
 * lowercase bundle names, turn camelCase and ALL_CAPS into readable forms, parse enums with a
 * fallback and map gear numbers to letters. Most methods chain the simpler ones here. For example,
 * the bundle-name helpers use RemoveExtension, AddExtension and ToLowerInvariant.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Linq;

public static class StringUtils
{
    /// <summary>
    /// Removes the suffix once, and only if it is there: "Cube(Clone)" gives "Cube".
    /// </summary>
    public static string RemoveSuffix(this string value, string suffix)
    {
        if (value.EndsWith(suffix))
        {
            value = value.Substring(0, value.Length - suffix.Length);
        }

        return value;
    }

	public static string RemoveCloneSuffix (this string value)
	{
		return value.RemoveSuffix ("(Clone)");
	}

    public static bool HasAnyExtension(this string value)
    {
        return !string.IsNullOrEmpty(GetExtension(value));
    }

    public static bool HasExtension(this string value, string extension)
    {
        // Compares without regard to case and with the dot included: "Tree.PREFAB" matches
        // "prefab", but "Treeprefab" does not.
        return value.ToLowerInvariant().EndsWith("." + extension.ToLowerInvariant());
    }

    public static bool HasPrefabExtension(this string value)
    {
        return value.HasExtension("prefab");
    }

    public static void AddExtension(GameObject go, string extension)
    {
        go.name = AddExtension(go.name, extension);
    }

    public static string AddExtension(this string value, string extension)
    {
        return value + "." + extension;
    }

    public static string RemoveExtension(this string value)
    {
        // For a string with no dot this returns the input, so the LastIndexOf below never gets -1.
        // The text after the last dot is removed: "a.b.c" gives "a.b".
        if (!value.HasAnyExtension())
        {
            return value;
        }

        return value.Substring(0, value.LastIndexOf('.'));
    }

    public static string GetExtension(this string value)
    {
        // The match starts at the first dot, so "a.b.c" gives "b.c", and "a." has no extension
        // because at least one character must follow the dot.
        var match = new Regex(@"\.(.+)$").Match(value);

        if (!match.Success)
        {
            return string.Empty;
        }

        return match.Groups[1].Value;
    }

	public static string ToBundlePrefabString (this string value)
	{
		return value.ToBundleStringWithExtension ("prefab");
	}

	public static bool IsPrefabString (this string value)
	{
		// Looks anywhere in the string, not only at the extension, so "prefabs/tree.png" also
		// returns true.
		return value.Contains("prefab");
	}

    public static string ToBundleStringWithExtension(this string value, string extension)
    {
        // "Assets/Tree.asset" with "prefab" gives "assets/tree.prefab".
        return value.RemoveExtension().AddExtension(extension).ToLowerInvariant();
    }

	public static string ToBabelSignalString(this string value)
	{
		return value;
	}

    public static T ToEnum<T>(this string strEnumValue, T defaultValue)
    {
        // Enum.IsDefined with a string accepts only an exact, case-sensitive member name. Anything
        // else returns the default instead of throwing from Parse.
        if (!Enum.IsDefined(typeof(T), strEnumValue))
        {
            return defaultValue; 
        }
        else
        {
            return (T)Enum.Parse(typeof(T), strEnumValue);
        }
    }

    public static string CamelCaseToHuman(this string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return string.Empty;
        }

        // Only the first character is upper-cased. The regex then puts a space before an
        // upper-case letter that begins a new word, before a capital that follows a lower-case
        // letter or a non-letter, and between a letter and a non-letter. "myHTTPServer2" becomes
        // "My HTTP Server 2".
        string result = input.First().ToString().ToUpper() + input.Substring(1);

        var humanReadableFormRegex = new Regex(@"
                (?<=[A-Z])(?=[A-Z][a-z]) |
                 (?<=[^A-Z])(?=[A-Z]) |
                 (?<=[A-Za-z])(?=[^A-Za-z])"
                   , RegexOptions.IgnorePatternWhitespace);
        return humanReadableFormRegex.Replace(result, " ");
    }

    public static string RemovePath(this string value)
    {
        // LastIndexOf returns -1 when there is no "/", so the whole string is returned:
        // "a/b/c.png" gives "c.png", and "c.png" gives "c.png".
        return value.Substring(value.LastIndexOf("/") + 1);
    }

    public static string RemoveAllCaps(this string value)
    {
        value = value.ToLowerInvariant();

        // Each underscore-separated part gets a capital first letter and a trailing "_", and the
        // line below drops the last one. "MAX_SPEED" becomes "Max_Speed", and "" stays "".
        value = value.Split('_').Aggregate(string.Empty, (current, s) => current + s.FirstToCapital() + "_");
        return value.Substring(0, value.Length - 1);
    }

    public static string FirstToCapital(this string value)
    {
        // Strings of length 0 or 1 go to the whole-string ToUpperInvariant below.
        if (value.Length > 1)
        {
            return value.Substring(0, 1).ToUpperInvariant() + value.Substring(1, value.Length - 1);
        }

        return value.ToUpperInvariant();
    }

    public static string RemoveNamespaceFromClassName(this string className)
    {
        return GetLastSubstring(className, '.');
    }

    public static string GetLastSubstring(string s, char separator)
    {
        if (string.IsNullOrEmpty(s))
        {
            return s;
        }

        // Returns the text after the last separator, so "UnityEngine.Transform" gives "Transform".
        // A null or empty input is returned as it is.
        var split = s.Split(separator);
        int length = split.Length;

        if (length == 0)
        {
            return s;
        }

        return split[length - 1];
    }


    public static string GetAutomaticGearString(int automaticgear)
    {
        string gear = "";
        // Values 0 to 4 each map to one letter. Any other value returns an empty string.
        switch (automaticgear)
        {
            case 0:
                gear = "M"; break;
            case 1:
                gear = "P"; break;
            case 2:
                gear = "R"; break;
            case 3:
                gear = "N"; break;
            case 4:
                gear = "F"; break;
        }
        return gear;
    }
}
