/*
 * On Awake, moves every root object of the active scene by offset; their children move with them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class ShiftOrigin : MonoBehaviour
{
	public Vector3 offset = Vector3.zero;

	void Awake ()
	{
		var scene = SceneManager.GetActiveScene();
		var rootGameObjects = scene.GetRootGameObjects ();
		foreach(var root in rootGameObjects)
		{
			root.transform.position += offset;
		}
	}

}
