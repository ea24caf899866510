/*
 * Writes lines of text to a file, creating its directory first if needed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class WriteTempFileUtils : MonoBehaviour 
{
    public static void WriteFile(string fileName, List<string> lines)
    {
        CreateDirectory(ExtractDirectory(fileName));
        // An existing file at this path is overwritten.
        using (StreamWriter writer = new StreamWriter(fileName))
        {
            writer.AutoFlush = true;
            foreach (string line in lines)
            {
                writer.WriteLine(line);
            }
        }
    }

    public static void CreateDirectory(string directory)
    {
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
    }

    public static string ExtractDirectory(string fileName)
    {
        // The directory is the text before the last "/": "Temp/logs/a.txt" gives "Temp/logs". Only
        // "/" counts as a separator.
        return fileName.Substring(0, fileName.LastIndexOf("/"));
    }
}
