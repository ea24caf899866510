/*
 * Holds the prefabs that the spawn point and trigger steps instantiate.
 */
using UnityEngine;

public class TrainingManagerScenePrefabs : MonoBehaviour
{
	public GameObject SpawnPointPrefab;
	public GameObject TriggerPrefab;
}
