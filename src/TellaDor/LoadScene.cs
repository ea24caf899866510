/*
 * Loads the scene named in sceneName when Load is called.
 */
using UnityEngine.SceneManagement;

namespace TellaDor
{
	public class LoadScene : UnityEngine.MonoBehaviour
	{
		public string sceneName;

        public void Load()
		{
			SceneManager.LoadScene(sceneName);
		}
	}
}
