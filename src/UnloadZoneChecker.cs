/*
 * Tracks which unload zone containers and loading areas overlap the attached trigger collider.
 * Trigger enter and exit keep the container list and the loading flag current. Disabling the
 * component clears both and turns on a respawn mode in which OnTriggerStay rebuilds the list from
 * colliders that already overlap. Callers query IsInRightZone and IsUnloadingAtSafeHeight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using VehicleDynamics;
using TellaDor.Services;
using TellaDor.Services.DeformableTerrains;

[RequireComponent(typeof(Collider))]
public class UnloadZoneChecker : MonoBehaviour
{
    private IDeformableTerrainsOperationsService _deformableMeshesOperations;

    [NonSerialized]
    public List<UnloadZoneContainer> _unloadZoneContainers = new List<UnloadZoneContainer>();

    [NonSerialized]
    public bool _isInRemoteZone;

    [NonSerialized]
    public bool _arePhysicsActivated;

    private bool _isRespawn;

    private int _zoneCount;

    private UnloadZoneContainer uZC;

    /// <summary>
    /// Gets or sets the shovel relative position.
    /// </summary>
    /// <value>The shovel relative position.</value>
    public Vector3 ShovelRelativePosition { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance is in loading zone.
    /// </summary>
    /// <value><c>true</c> if this instance is in loading zone; otherwise, <c>false</c>.</value>
    public bool IsInLoadingZone { get; private set; }

    [Inject]
    private void Init(IDeformableTerrainsOperationsService _deformableMeshesOperations)
    {
		this._deformableMeshesOperations = _deformableMeshesOperations;
        // Stays disabled until the terrain operations service reports ready.
        enabled = false;
        _deformableMeshesOperations.OnServiceReady += OnServiceReady;
    }

    /// <summary>
    /// returns false if no zone has been detected, true if it was.
    /// </summary>
    /// <returns></returns>
    public bool IsInRightZone()
    {
        return _unloadZoneContainers.Count > 0 || IsInLoadingZone;
    }

    /// <summary>
    /// Returns true when no zone is listed. Otherwise it compares the shovel's world height above
    /// the first listed zone with that zone's unloadSafeHeight: object at y 10, shovel offset 2 and
    /// zone at 5 give 7, which passes when the limit is above 7.
    /// </summary>
    public bool IsUnloadingAtSafeHeight()
    {

        return _unloadZoneContainers.Count <= 0 || base.transform.position.y + ShovelRelativePosition.y - _unloadZoneContainers[0].transform.position.y < _unloadZoneContainers[0].unloadSafeHeight; ;
    }

    private void OnServiceReady(IService service)
    {
        enabled = true;
    }

    private void PhysicsChange(bool status)
    {
        _arePhysicsActivated = status;
    }

    private void OnTriggerEnter(Collider col)
    {

        uZC = col.GetComponent<UnloadZoneContainer>();

        if (ObjectUtil.IsNotNull(uZC))
        {
            // There is no duplicate check here, so a container entered through two colliders is
            // listed twice, and OnTriggerExit removes one copy at a time.
            _unloadZoneContainers.Add(uZC);
        }


        MultiTag multiTag = col.GetComponent<MultiTag>();
        if (ObjectUtil.IsNotNull(multiTag))
        {
            // Entering a loading area sets the flag; other tags leave it as it was.
            IsInLoadingZone = multiTag.ContainsTag(Tags.LoadingArea) || IsInLoadingZone;
        }
    }

    private void OnTriggerStay(Collider col)
    {
        if (_isRespawn)
        {
            MultiTag multiTag = col.GetComponent<MultiTag>();
            if (ObjectUtil.IsNotNull(multiTag))
            {
                IsInLoadingZone = multiTag.ContainsTag(Tags.LoadingArea) || IsInLoadingZone;
            }
            uZC = col.GetComponent<UnloadZoneContainer>();
            if (ObjectUtil.IsNotNull(uZC))
            {
                // Respawn mode ends when a stay on a container leaves the count equal to the count
                // from the previous such stay. After a reset, adding A moves the count from 0 to
                // 1, and the next stay on A finds 1 equal to 1.
                if (!_unloadZoneContainers.Contains(uZC))
                {
                    _unloadZoneContainers.Add(uZC);
                }
                if (_unloadZoneContainers.Count == _zoneCount)
                {
                    _isRespawn = false;
                }
                _zoneCount = _unloadZoneContainers.Count;
                return;
            }
        }
    }

	private void OnTriggerExit(Collider col)
	{
		uZC = col.GetComponent<UnloadZoneContainer>();
		if (ObjectUtil.IsNotNull(uZC))
        {
            _unloadZoneContainers.Remove(uZC);
        }
        MultiTag multiTag = col.GetComponent<MultiTag>();
		if (ObjectUtil.IsNotNull(multiTag))
        {
            // Leaving any loading-area collider clears the flag, whatever other areas still
            // overlap.
            IsInLoadingZone = !multiTag.ContainsTag(Tags.LoadingArea) && IsInLoadingZone;
        }
	}

	private void Update()
    {
    }

    private void OnRespawn()
    {
        _unloadZoneContainers.Clear();
        _zoneCount = 0;
        _isRespawn = true;
        IsInLoadingZone = false;
    }

	private void OnDestroy()
	{
		_unloadZoneContainers.Clear();
	}

	private void OnDisable()
    {
        OnRespawn();
    }

}
