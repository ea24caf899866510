/*
 * Holds a root folder, base name and extension, and computes the combined name and full path once
 * in the constructor. It also builds numbered variants of a name for the same root and extension.
 */
using System;

using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class FilenameExtension
{
    [Serializable]
    public struct Settings
    {
        public string root;

        public string filename;

        public string extension;
    }

    public string Root
    {
        get;
    }

    public string Filename
    {
        get;
    }

    public string Extension
    {
        get;
    }

    public string FilenameWithExtension
    {
        get;
    }

    public string FullPath
    {
        get;
    }

    public FilenameExtension(Settings settings)
        : this(settings.root, settings.filename, settings.extension)
    {
    }

    public FilenameExtension(string root, string filename, string extension)
    {
        Root = root;
        Filename = filename;
        Extension = extension;
        // Derived once from the constructor arguments. The properties are get-only, so they never
        // change afterwards.
        FilenameWithExtension = GetFilenameWithExtension(filename, extension);
        FullPath = GetFullPath(root, FilenameWithExtension);
    }

    public string GenerateNextFileName()
    {
        return GenerateNextFileName(Filename);
    }

    /// <summary>
    /// A trailing "_digits" suffix is incremented, and any other name gets "_00". For example,
    /// "log_07" becomes "log_08" and "log_99" becomes "log_100". A suffix too long for int makes
    /// int.Parse throw.
    /// </summary>
    public string GenerateNextFileName(string filename)
    {
        Match match = new Regex("_(?<number_suffix>\\d+)$").Match(filename);
        int num = 0;
        if (match.Success)
        {
            string value = match.Groups["number_suffix"].Value;
            filename = filename.Substring(0, match.Index);
            num = int.Parse(value) + 1;
        }
        return string.Format("{0}_{1:00}", filename, num);
    }

    /// <summary>
    /// Combines another name with this instance's root and extension.
    /// </summary>
    public string GetFullPath(string filename)
    {
        string filenameWithExtension = GetFilenameWithExtension(filename, Extension);
        return GetFullPath(Root, filenameWithExtension);
    }

    private static string GetFilenameWithExtension(string filename, string extension)
    {
        // Always inserts a dot, so the extension is expected without one. For example, ".txt"
        // would give "name..txt".
        return $"{filename}.{extension}";
    }

    private static string GetFullPath(string root, string filenameWithExtension)
    {
        return Path.Combine(root, filenameWithExtension);
    }
}
