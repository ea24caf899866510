using UnityEngine;

public class UserPhysicCargoManager : PhysicCargoManager, DeformableTerrainsCargoManager
{
    [SerializeField]
    private UnloadZoneChecker _checker;
    private float prevMass;

    /// <summary>
    /// Is the legacy shovel currently unloading?
    /// </summary>
    public bool IsUnloading { get; private set; }

    public bool IsInRightZone()
    {
        return _checker.IsInRightZone();
    }

    public bool IsUnloadingAtSafeHeight()
    {
        return _checker.IsUnloadingAtSafeHeight();
    }

    protected override void Start()
    {
        // The offset is captured once at start, so it reflects the initial placement only.
        _checker.ShovelRelativePosition = transform.position - _checker.transform.position;
        base.Start();
    }

    private void Update()
    {
        // Reset every frame, so the flag holds only for frames where the mass decreased since the
        // previous one.
        IsUnloading = false;

        if (mass != prevMass)
        {
            IsUnloading = mass < prevMass;
            prevMass = mass;
        }
    }
}
