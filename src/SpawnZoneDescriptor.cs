using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Groups spawn points under one object.
/// </summary>
public class SpawnZoneDescriptor : MonoBehaviour 
{
	public int spawnPointIndex;

	/// <summary>
	/// Gets the spawn points.
	/// </summary>
	/// <returns>The spawn points.</returns> 
	public List<SpawnPointDescriptor> GetSpawnPoints()
	{
		// Inactive spawn points are excluded, unlike in SpawnPointHelper.
		return GetComponentsInChildren<SpawnPointDescriptor>().ToList();
	}
}
