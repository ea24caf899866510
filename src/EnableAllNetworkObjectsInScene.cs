/*
 * At start, activates each root object of the active scene that has a NetworkIdentity; only root
 * objects are checked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;


public class EnableAllNetworkObjectsInScene : MonoBehaviour
{

	void Start ()
	{
		var scene = SceneManager.GetActiveScene();
		var rootGameObjects = scene.GetRootGameObjects ();
		foreach(GameObject root in rootGameObjects)
		{
			if (root.GetComponent<NetworkIdentity>() != null)
			{
				root.SetActive(true);
			}
		}
	}

}
