/*
 * Opens the bundled PDF manual from StreamingAssets using the operating system's default handler
 * for file URLs.
 */
using System.IO;
using UnityEngine;

public class OpenTMDocumentation : MonoBehaviour
{
    public void ShowDocumentation()
    {
        string path = Path.Combine(Application.streamingAssetsPath, "TrainingManager/Doc/Mojo#.pdf");
        // The '#' is escaped as %23 so the file name isn't cut off as a URL fragment.
        Application.OpenURL("file:///" + path.Replace("#", "%23"));
    }
}
