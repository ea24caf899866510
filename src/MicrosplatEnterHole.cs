using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

/// <summary>
/// This class controls the collitions when vehicle is inside.
/// Because we will have a big amount of MicroSplat terrains in the scenery,
/// and when particulates are active, we must to disable the collitions when
/// the vehicle will be inside the MicroSplat terrains.
/// 
/// This class controls terrain collitions enable/disable taking all internal
/// colliders inside the triggers.
/// </summary>
public class MicrosplatEnterHole : MonoBehaviour
{
	/// <summary>
	/// Terrain colliders switched off while any user-vehicle collider is inside this trigger.
	/// </summary>
	public List<TerrainCollider> tColliders;

	private HashSet<Collider> vehicleCollidersInside;
	private int vehicleLayer;

	private VehicleDynamics.IVehicleService _vehicleService;

	void Start()
	{
		// Traffic and ground terrain layers never collide anywhere in the scene, whatever the
		// trigger state.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("P_Traffic"), LayerMask.NameToLayer("P_GroundTerrain"));

		vehicleCollidersInside = new HashSet<Collider>();

		vehicleLayer = LayerMask.NameToLayer("P_UserVehicle");
	}

	// Injected method used to subscribe on the service events
    [Inject]
    private void OnInject(VehicleDynamics.IVehicleService vehicleService)
	{
		_vehicleService = vehicleService;

		_vehicleService.OnCompletedSpawn += OnCompletedSpawn;
	}

	/// <summary>
	/// After a respawn the vehicle may have left the hole without an exit event, so colliders come
	/// back on and the tracked set is emptied.
	/// </summary>
	private void OnCompletedSpawn()
	{
		SetColliders(true);
		vehicleCollidersInside.Clear();
	}

	/// <summary>
	/// Colliders go off on every vehicle entry; the set counts distinct colliders so a vehicle with
	/// several colliders keeps them off until the last one leaves.
	/// </summary>
	void OnTriggerEnter(Collider c)
	{
		if (c.gameObject.layer == vehicleLayer)
		{
			SetColliders(false);
			vehicleCollidersInside.Add(c);
		}
	}

	void OnTriggerExit(Collider c)
	{
		// Remove returns false for a collider never recorded, so a stray exit cannot re-enable the
		// terrain while others are still inside.
		if (c.gameObject.layer == vehicleLayer && vehicleCollidersInside.Remove(c) && vehicleCollidersInside.Count == 0)
		{
			SetColliders(true);
		}
	}

	void SetColliders(bool set)
	{
		foreach (TerrainCollider item in tColliders)
		{
			item.enabled = set;
		}

	}

	void OnDestroy()
	{
		vehicleCollidersInside.Clear();
		vehicleCollidersInside = null;

		_vehicleService.OnCompletedSpawn -= OnCompletedSpawn;

	}
}
