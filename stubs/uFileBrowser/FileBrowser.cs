// Stand-in for uFileBrowser's browser window: remembers the last directory button clicked; no window is shown.
using UnityEngine;

namespace uFileBrowser
{
    public class FileBrowser : MonoBehaviour
    {
        public int lastDirectoryClicked { get; private set; } = -1;
        public void OnDirectoryClick(int id) { lastDirectoryClicked = id; }
    }
}
