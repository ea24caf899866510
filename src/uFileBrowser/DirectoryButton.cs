/*
 * A UI button that stores a directory entry's label, path and id, and reports clicks to the
 * FileBrowser passed in through Set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace uFileBrowser
{
	public class DirectoryButton : MonoBehaviour
	{
		public Text label;
		[HideInInspector]
		public string text;
		[HideInInspector]
		public string fullPath;
		[HideInInspector]
		public int id;

		private FileBrowser browser;

		public void OnClick()
		{
			// Clicks before Set has run do nothing, because browser is still unset.
			if (browser) browser.OnDirectoryClick(id);
		}

		public void Set(FileBrowser b, string txt, string path, int i)
		{
			browser = b;

			text = txt;
			fullPath = path;
			id = i;
			label.text = text;
		}
	}
}
