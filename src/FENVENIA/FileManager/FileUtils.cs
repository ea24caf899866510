/*
 * Builds file paths in the folder above a base folder and tests file extensions without regard to
 * case.
 */
using System;
using UnityEngine;

namespace FENVENIA.FileManager
{
    public static class FileUtils
    {
        /// <summary>
        /// Example: fileName "stats" with extension "pdlg" gives Application.dataPath followed by
        /// "/../stats.pdlg".
        /// </summary>
        public static string Path(string fileName, string extension)
        {
            return string.Format("{0}/../{1}.{2}", Application.dataPath, fileName, extension);
        }
        
        public static string Path(string path, string fileName, string extension)
        {
            return string.Format("{0}/../{1}.{2}", path, fileName, extension);
        }
        
        /// <summary>
        /// Both sides are lower-cased, so "Log.PDLG".HasExtension("pdlg") is true; the dot is added
        /// here, so pass the extension without it.
        /// </summary>
        public static bool HasExtension(this string value, string extension)
        {
            return value.ToLowerInvariant().EndsWith("." + extension.ToLowerInvariant());
        }
    }
}
