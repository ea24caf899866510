// Stand-in for Standalone File Browser (SFB): native file dialogs; none can open here, so nothing is ever chosen.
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
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect) => new string[0];
    }
}
