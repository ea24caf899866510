/*
 * Parses simple key=value text into dictionaries with string, int or float values, reading from a
 * file path, a Resources text asset or a TextAsset. Lines starting with '#' are comments, and in
 * the string and int parsers the first occurrence of a key wins. The file-path int parser turns
 * exceptions into a false return. When notifyError is set, it also records an error code and the
 * file name in static fields, which callers read through Error and FileWithError.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

using TellaDor.Exceptions;

public class FileReader {

    public const int NO_ERROR = 0;
    public const int ERROR = 1;
    public const int FILE_NOT_FOUND_ERROR = 2;
    public const int CRYPTOGRAPHIC_ERROR = 3;

    public const int CRYPTOGRAPHIC_UNEXPECTED_OPERATION_ERROR = 4;


    private static readonly string logTag = typeof(FileReader).ToString();

    /// <summary>
    /// Static and shared by every call: it keeps the last recorded failure, and no success path
    /// resets it.
    /// </summary>
    private static int error = NO_ERROR;
    public static int Error
    {
        get { return FileReader.error; }
    }

    private static string fileWithError = string.Empty;
    public static string FileWithError
    {
        get { return FileReader.fileWithError; }
    }

    public static bool ParseFileAsStringIntDictionary(string fileName, out Dictionary<string, int> dictionary, bool encrypted = false, bool notifyError = true)
    {

        try
        {
            {
                string fileContents = "";

                dictionary = ParseStringAsStringIntDictionary(fileContents);
            }
        }
        catch (FileNotFoundException)
        {
            Debug.LogError("File not found: " + fileName);
            dictionary = null;

            // With notifyError false, the failure is only logged and returned, leaving Error and
            // FileWithError untouched.
            if (notifyError)
            {
                // NO_ERROR is zero, so this stores FILE_NOT_FOUND_ERROR, that is 2.
                FileReader.error = NO_ERROR | FILE_NOT_FOUND_ERROR;
                FileReader.fileWithError = fileName;
            }

            return false;
        }
        catch (System.Security.Cryptography.CryptographicUnexpectedOperationException)
        {
            Debug.LogError("File not found: " + fileName);
            dictionary = null;

            if (notifyError)
            {
                FileReader.error = NO_ERROR | CRYPTOGRAPHIC_UNEXPECTED_OPERATION_ERROR;
                FileReader.fileWithError = fileName;
            }

            return false;
        }
        catch (System.Security.Cryptography.CryptographicException)
        {
            Debug.LogError("File not found: " + fileName);
            dictionary = null;

            if (notifyError)
            {
                FileReader.error = NO_ERROR | CRYPTOGRAPHIC_ERROR;
                FileReader.fileWithError = fileName;
            }

            return false;
        }
        catch (Exception)
        {
            Debug.LogError("File not found: " + fileName);
            dictionary = null;

            if (notifyError)
            {
                FileReader.error = NO_ERROR | ERROR;
                FileReader.fileWithError = fileName;
            }

            return false;
        }

        return true;

    }

    public static bool ParseTextAssetAsStringIntDictionary(string fileName, out Dictionary<string, int> dictionary)
    {
        TextAsset fileTextAsset;
        // The as cast yields null when the resource is missing or is not a TextAsset, and Unity's
        // bool conversion then takes the else branch.
        fileTextAsset = Resources.Load(fileName) as TextAsset;
        if (fileTextAsset)
        {
            string fileContents = fileTextAsset.text;
            dictionary = ParseStringAsStringIntDictionary(fileContents);
        }
        else
        {
            Debug.LogError("File not found: " + fileName);
            dictionary = null;
            return false;
        }

        return true;
    }

    public static bool ParseFileAsStringStringDictionary(string fileName, out Dictionary<string, string> dictionary, bool encrypted = false, bool notifyError = true)
    {
        var file = new StreamReader(fileName);

        dictionary = ParseStringAsStringStringDictionary(file);

        file.Close();

        return true;
    }

    public static bool ParseTextAssetAsStringStringDictionary(TextAsset file, out Dictionary<string, string> dictionary)
    {
        if (file != null)
        {
            StringReader reader = new StringReader(file.text);

            dictionary = ParseStringAsStringStringDictionary(reader);

            reader.Close();
        }
        else
        {
            dictionary = null;
            // A null asset throws instead of returning false, so callers never see false from this
            // method.
            throw new SMKException(0, 1, "Localization TextAsset null");
        }

        return true;
    }

    private static Dictionary<string, int> ParseStringAsStringIntDictionary(string fileContents)
    {
        Dictionary<string, int> dictionary = new Dictionary<string, int>();
        // Dropping carriage returns lets CRLF text split cleanly on '\n'; null characters are also
        // removed from keys and values.
        fileContents = fileContents.Replace("\r", "");
        fileContents = fileContents.Replace("\0", "");
        string[] lines = fileContents.Split('\n');
        foreach(string line in lines)
        {
            if (!line.StartsWith("#"))
            {
                string[] content = line.Split('=');
                // Only lines with exactly one '=' are used: "speed = 12" gives ("speed", 12),
                // while "a=b=c" and blank lines are skipped.
                if (content.Length == 2)
                {
                    // Only spaces are trimmed, so tabs around keys or values stay.
                    content[0] = content[0].TrimEnd(' ').TrimStart(' ');
                    content[1] = content[1].TrimEnd(' ').TrimStart(' ');

                    if (!dictionary.ContainsKey(content[0]))
                    {
                        int value;
                        // A value that is not an integer is stored as 0, so "speed=fast" gives 0.
                        dictionary.Add(content[0], int.TryParse(content[1], out value) ? value : 0);
                    }
                }
            }
        }

        return dictionary;
    }

    private static Dictionary<string, string> ParseStringAsStringStringDictionary(TextReader fileContents)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        Debug.Log("ParseStringAsStringStringDictionary");
        for(string line = fileContents.ReadLine(); line != null; line = fileContents.ReadLine())
        {



            if (!line.StartsWith("#") && !string.IsNullOrEmpty(line))
            {
                string value = "";

                // Only the text between the first and second '=' becomes the value, so "a = b = c"
                // yields ("a", "b"); a line with no '=' yields its trimmed text as the key with an
                // empty value.
                string[] content = line.Split('=');
                string key = content[0].Trim();

                if (content.Length > 1)
                {
                    value = content[1].Trim();
                }

                if (!dictionary.ContainsKey(key))
                {
                    dictionary.Add(key, value);
                }


            }
        }

        return dictionary;
    }

    public static bool ParseFileAsStringFloatDictionary(string fileName, out Dictionary<string, float> dictionary, bool encrypted = false)
    {

        try
        {
            {
                string fileContents = "";

                dictionary = ParseStringAsStringFloatDictionary(fileContents);
            }
        }
        catch (FileNotFoundException)
        {
            Debug.LogError("File not found: " + fileName);
            dictionary = null;

            return false;
        }

        return true;

    }

    private static Dictionary<string, float> ParseStringAsStringFloatDictionary(string fileContents)
    {
        Dictionary<string, float> dictionary = new Dictionary<string, float>();
        fileContents = fileContents.Replace("\r", "");
        fileContents = fileContents.Replace("\0", "");
        string[] lines = fileContents.Split('\n');
        foreach (string line in lines)
        {
            if (!line.StartsWith("#"))
            {
                string[] content = line.Split('=');
                if (content.Length == 2)
                {
                    content[0] = content[0].TrimEnd(' ').TrimStart(' ');
                    content[1] = content[1].TrimEnd(' ').TrimStart(' ');

                    float value;
                    // TryParse without a format provider uses the current culture; values that
                    // fail to parse become 0.0f.
                    if (float.TryParse(content[1], out value))
                    {
                        // There is no duplicate check here, so a repeated key makes Dictionary.Add
                        // throw ArgumentException.
                        dictionary.Add(content[0], value);
                    }
                    else
                    {
                        dictionary.Add(content[0], 0.0f);
                    }
                }
            }
        }

        return dictionary;
    }

}
