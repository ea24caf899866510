using UnityEngine;
using System.Collections;


/// <summary>
/// Allows to quickly respawn the object to a list of target positions using the number
/// keys.
/// </summary>
public class SpawnPoints : MonoBehaviour
{
	public Transform target;		// Leave empty to not use them

	/// <summary>
	/// Coroutine that respawns the object at the FixedUpdate. This allows to safely reset its
	/// physics by setting the kinematic state.
	/// </summary>
	IEnumerator RespawnInternal(Vector3 position, Quaternion rotation)
	{
		if (target != null)
		{
			Rigidbody rb = target.GetComponent<Rigidbody>();
			// A kinematic body, or a target without a Rigidbody, is moved through its transform at
			// once.
			if (rb != null && !rb.isKinematic)
			{
				// The body goes kinematic and a physics step passes before it is moved. Another
				// step passes before it is released.
				rb.isKinematic = true;
				yield return new WaitForFixedUpdate();
				rb.position = position;
				rb.rotation = rotation;
				yield return new WaitForFixedUpdate();
				rb.isKinematic = false;
			}
			else
			{
				target.position = position;
				target.rotation = rotation;
			}
		}
		yield return null;
	}


	public void Respawn(Vector3 position, Quaternion rotation)
	{
		StartCoroutine(RespawnInternal(position, rotation));
	}

	public void Respawn(int spawnPointIndex)
	{
		// The index selects a child of this object; indexes out of range are ignored.
		if (spawnPointIndex >= 0 && spawnPointIndex < transform.childCount)
		{
			Transform spawn = transform.GetChild(spawnPointIndex);
			Respawn(spawn.position,spawn.rotation);
		}
	}

	void Update()
	{
		if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
		{
			if (Input.GetKeyDown(KeyCode.Alpha1)) Respawn(0);
			if (Input.GetKeyDown(KeyCode.Alpha2)) Respawn(1);
			if (Input.GetKeyDown(KeyCode.Alpha3)) Respawn(2);
			if (Input.GetKeyDown(KeyCode.Alpha4)) Respawn(3);
			if (Input.GetKeyDown(KeyCode.Alpha5)) Respawn(4);
			if (Input.GetKeyDown(KeyCode.Alpha6)) Respawn(5);
			if (Input.GetKeyDown(KeyCode.Alpha7)) Respawn(6);
			if (Input.GetKeyDown(KeyCode.Alpha8)) Respawn(7);
			if (Input.GetKeyDown(KeyCode.Alpha9)) Respawn(8);
			// Alt+0 selects the tenth child.
			if (Input.GetKeyDown(KeyCode.Alpha0)) Respawn(9);
		}
	}
	
	void OnDisable()
	{
		StopAllCoroutines();
	}
}
