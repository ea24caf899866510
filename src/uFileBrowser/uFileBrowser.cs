namespace uFileBrowser {
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Delegate signature for handlers that receive a single path string.
	/// </summary>
	public delegate void FileBrowserCallback(string path);
}
