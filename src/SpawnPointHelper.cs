/*
 * Edit-mode checker for the SpawnPointDescriptor children of its object. Check gives each
 * descriptor a ColliderFreeRoomVisualHelper, copies this component's box size, offset, masks and
 * ground tolerance onto every helper, then collects the helpers whose checks fail into
 * errorHelperList. Check runs whenever an inspector value changes and when the component is reset,
 * and the helpers are removed when this component is destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class SpawnPointHelper : MonoBehaviour {

	public Vector3 size;
	public Vector3 offset;
	public LayerMask layerMask;
	public LayerMask groundMask;
	public float groundDistanceTolerance;

	public List<SpawnPointDescriptor> spawnPointList;
	public List<ColliderFreeRoomVisualHelper> helperList;
	public List<ColliderFreeRoomVisualHelper> errorHelperList;

	/// <summary>
	/// Check this instance.
	/// </summary> 
	public void Check()
	{
		// Order matters: helpers must exist before values are copied onto them, and must carry the
		// current values before their checks run.
		InitList ();
		SetHelperValues ();
		SearchErrors ();
	}

	/// <summary>
	/// Inits the list.
	/// </summary> 
	void InitList(){
		// Passing true includes descriptors on inactive children.
		spawnPointList = GetComponentsInChildren<SpawnPointDescriptor>(true).ToList();
		helperList = new List<ColliderFreeRoomVisualHelper> ();
		foreach(SpawnPointDescriptor item in spawnPointList)
		{
			var helper =  item.GetComponent<ColliderFreeRoomVisualHelper>();
			if(helper.IsNull ())
			{
				helper = item.gameObject.AddComponent<ColliderFreeRoomVisualHelper>();
			}
			helperList.Add(helper);
		}		
	}

	/// <summary>
	/// Sets the helper values.
	/// </summary> 
	void SetHelperValues(){
		foreach(ColliderFreeRoomVisualHelper item in helperList)
		{
			item.size = size;
			item.offset = offset;
			item.layerMask = layerMask;
			item.groundLayers = groundMask;
			item.distanceTol = groundDistanceTolerance;
		}
	}

	/// <summary>
	/// Searchs the errors.
	/// </summary>
	void SearchErrors(){
		errorHelperList = new List<ColliderFreeRoomVisualHelper> ();
		foreach(ColliderFreeRoomVisualHelper item in helperList)
		{
			// A helper counts as an error if its box cast reports any collider or its corner check
			// returns false; only a helper that passes both stays off the list.
			if(item.BoxCastAll().Length != 0  || !item.CheckCornerHit())
			{
				errorHelperList.Add(item);
			}
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public void OnDestroy()
	{
		// Destroys every helper in helperList, including helpers that were already on a descriptor
		// before InitList ran. DestroyImmediate is used because this also runs in edit mode, where
		// Destroy is not allowed.
		foreach(ColliderFreeRoomVisualHelper item in helperList)
		{
			DestroyImmediate(item);
		}
	}

	/// <summary>
	/// Called when script vars are editted.
	/// </summary>
	void OnValidate()
	{
		Check ();
	}

	void Reset(){
		size = new Vector3 (4, 2, 30);
		offset = new Vector3 (0, 1.3f, 0);
		// Masks are built by OR-ing one bit per named layer. The defaults give a 4×2×30 box raised
		// 1.3 units and a ground tolerance of 0.1.
		layerMask = 1 << LayerMask.NameToLayer("P_Ground");
		layerMask |= 1 << LayerMask.NameToLayer("P_Obstacle");
		layerMask |= 1 << LayerMask.NameToLayer("P_GroundTerrain");
		groundMask = 1 << LayerMask.NameToLayer("P_Ground");
		groundMask |= 1 << LayerMask.NameToLayer("Default");
		groundMask |= 1 << LayerMask.NameToLayer("P_GroundTerrain");
		groundDistanceTolerance = 0.1f;
		Check ();
	}
}
