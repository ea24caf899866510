// Stand-in for Standalone File Browser (SFB): the native file dialog as a console prompt (its title, folder and extensions); the path typed is chosen, an empty line cancels.
using System;
using System.Linq;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;
        public ExtensionFilter(string name, params string[] extensions) { Name = name; Extensions = extensions; }
    }

    public static class StandaloneFileBrowser
    {
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            Console.WriteLine(title + " [" + directory + "] " + string.Join("; ", extensions.Select(e => e.Name + " (*." + string.Join(", *.", e.Extensions) + ")")));
            Console.Write("> ");
            string path = Console.ReadLine();
            return string.IsNullOrWhiteSpace(path) ? new string[0] : new[] { path.Trim() };
        }
    }
}
