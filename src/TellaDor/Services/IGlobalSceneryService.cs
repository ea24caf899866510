/*
 * Declares a global service that loads scenes, singly or additively, and announces
 * OnSceneryLoaded.
 */
namespace TellaDor.Services
{
	public interface IGlobalSceneryService : IGlobalService
	{
		LoadFromSource LoadSceneFrom { get; }
		event SceneryLoaded OnSceneryLoaded;
		
		void LoadScene(string sceneName);
		void LoadSceneAdditive(string sceneName);
	}
}
