/*
 * String extensions for path and file-name handling, GUI width estimates and whitespace stripping
 * of script lines; most work from the last occurrence of a separator.
 */
using System;

namespace MojoSharp.Utils
{
    public static class StringUtils
    {
        public static string RemovePath(this string value)
        {
            // Example: "a/b/c.txt" gives "c.txt"; with no slash LastIndexOf is -1 and the whole
            // string is returned.
            return value.Substring(value.LastIndexOf("/") + 1);
        }

        public static string AddExtension(this string value, string extension)
        {
            return value + "." + extension;
        }

        public static string RemoveExtension(this string value)
        {
            // The dot must be past index 0, so ".gitignore" is returned unchanged.
            if (value.HasExtension())
            {
                return value.Replace(value.Substring(value.LastIndexOf(".")), "");
            }
            return value;
        }

        public static bool HasExtension(this string value)
        {
            return value.LastIndexOf(".") > 0;
        }

        public static bool HasExtension(this string value, string extension)
        {
            // Example: "a.png" with "png": LastIndexOf is 1, equal to 5 - 4, so true.
            return value.LastIndexOf("." + extension) == value.Length - (extension.Length + 1);
        }

        public static string ToAssetName(this string path)
        {
            return path.RemovePath().RemoveExtension();
        }

        public static bool HasSufix(this string value, string sufix)
        {
            return value.LastIndexOf(sufix) > 0;
        }

        public static string RemoveSufix(this string value, string sufix)
        {
            if (!value.HasSufix(sufix))
            {
                return value;
            }

            return value.Replace(value.Substring(value.LastIndexOf(sufix))
                , "");
        }

        public static string RemoveCloneSufix(this string value)
        {
            return value.RemoveSufix("(Clone)");
        }


        public static string ToProjectPath(this string value)
        {
            // Strips only when Assets appears after index 0: "C:/p/Assets/x" becomes "Assets/x".
            if (value.IndexOf("Assets") <= 0)
            {
                return value;
            }

            return value.Replace(value.Substring(0, value.IndexOf("Assets")), "");
        }

        public static float ToGUISize(this string value)
        {
            // 10 per character below 10 characters, then 4.5 per extra character: length 12 gives
            // 100 + 2 * 4.5 = 109.
            if (value.Length < 10)
            {
                return value.Length * 10;
            }
            return 100 + (value.Length - 10) * 4.5f;
        }

        public static string Clean(this string script)
        {
            // Removes tabs and line breaks anywhere in the text, then trims the ends; inner spaces
            // are kept.
            script = script.Replace("\t", string.Empty);
            script = script.Replace("\r", string.Empty);
            script = script.Replace("\n", string.Empty);
            script = script.Trim();


            return script;
        }
    }
}
