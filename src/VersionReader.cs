/*
 * Reads the first line of a version file and caches its public and internal parts in static
 * fields.
 */
using UnityEngine;

/// <summary>
/// Reads the current Sim client version.
/// </summary>
public static class VersionReader {

    /// <summary>
    /// The path is relative, so it is resolved against the process working directory.
    /// </summary>
    public static string VersionFile = @".\SMKVersion.txt";
    public static string publicversion = string.Empty;
    public static string internalversion = string.Empty;

    /// <summary>
    /// The file is re-read on every call while the cached value is still empty, for example when
    /// the file is absent.
    /// </summary>
    public static string GetPublicVersion()
    {
        if (string.IsNullOrEmpty(publicversion))
        {
            ReadLatestVersion();
        }
        return publicversion;
    }
    public static string GetInternalVersion()
    {
        if (string.IsNullOrEmpty(internalversion))
        {
            ReadLatestVersion();
        }
        return internalversion;
    }

    /// <summary>
    /// Read a file with the installed version.
    /// </summary>
    public static void ReadLatestVersion()
    {
        if (FileManager.existFile(VersionFile))
        {
            string[] contents = FileManager.readFile(VersionFile);
            if (contents.Length > 0)
            {
                // For "2.1_345", the public version is "2.1" and the internal one is "345".
                // Without an underscore, both get the whole line. Parts after the second
                // underscore are ignored.
                string[] parts = contents[0].Split('_');
                if (parts.Length > 1)
                {
                    publicversion = parts[0];
                    internalversion = parts[1];
                }
                else
                {
                    publicversion = parts[0];
                    internalversion = parts[0];
                }
            }
        }
    }
}
