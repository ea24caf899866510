/*
 * Saves and loads script text as .ms files in a per-exercise TrainingManager/<exercise>/Scripts
 * folder under StreamingAssets. Writing creates that folder first; reading by exercise builds the
 * same path and falls back to an empty string when the file is absent.
 */
using UnityEngine;
using System.IO;

namespace MojoSharp.IO
{
    public class FileIO
    {
        public static void WriteScript(string script, string exercise, string fileName)
        {
            // Must come before the write, because File.WriteAllText does not create missing
            // directories.
            CreateFolder(exercise);
            WriteFile(script, PathTo(exercise, fileName));
        }

        public static string ReadScript(string exercise, string fileName)
        {
            return ReadScript(PathTo(exercise, fileName));
        }

        public static string ReadScript(string fullPath)
        {
            // A missing file reads as empty text instead of throwing, so callers cannot tell a
            // missing file from an empty one.
            if (!File.Exists(fullPath))
            {
                return string.Empty;
            }
            return ReadFile(fullPath);
        }


        private static void CreateFolder(string exercise)
        {
            if (!Directory.Exists(FolderPath(exercise)))
                Directory.CreateDirectory(FolderPath(exercise));
        }

        private static string FolderPath(string exercise)
        {
            return Application.streamingAssetsPath + "/TrainingManager/" + exercise + "/Scripts";
        }

        public static string PathTo(string exercise, string fileName)
        {
            return FolderPath(exercise) + "/" + fileName + ".ms";
        }

        private static void WriteFile(string script, string path)
        {
            File.WriteAllText(path, script);
        }

        private static string ReadFile(string fullPath)
        {
            return File.ReadAllText(fullPath);
        }
    }
}
