/*
 * Drives a vehicle cargo container from input and tilt. Preset buttons set its fill ratio, and
 * tilting past a start angle removes cargo and hands the change to the first unload zone found by
 * the checker. Update reads inputs before tilt, so a ratio chosen this frame is already set when
 * unloading is computed. IsUnloading holds only in frames where the container's AddCargo returns a
 * negative change.
 */
using Rewired;
using TellaDor.Services;
using UnityEngine;
using Zenject;


public class UserVirtualCargoManager : MonoBehaviour, DeformableTerrainsCargoManager
{
    [ActionIdProperty(typeof(RewiredActions))]
    int weight0 = 154;
    [ActionIdProperty(typeof(RewiredActions))]
    int weight25 = 155;
    [ActionIdProperty(typeof(RewiredActions))]
    int weight50 = 156;
    [ActionIdProperty(typeof(RewiredActions))]
    int weight75 = 157;
    [ActionIdProperty(typeof(RewiredActions))]
    int weight100 = 158;

    [SerializeField]
    private UnloadZoneChecker _checker;
    public VehicleCargoContainer container;
    IInputService inputService;
    public float cargoUnloadRate = 10000;
    public Vector3 angleSign;
    int sign;
    float inclination;
    public float degreesToBeginUnload = 45;
    public float degreesToEndUnload = 80;
    float inclinationNormalized;

    /// <summary>
    /// Is the machine currently unloading?
    /// </summary>
    public bool IsUnloading { get; private set; }

    [Zenject.Inject]
    void Init(IInputService inputService)
    {
        this.inputService = inputService;
    }

    void Start()
    {
        // Offset from the checker to this machine, recorded once at start.
        _checker.ShovelRelativePosition = transform.position - _checker.transform.position;
    }

    void Update()
    {
        CheckInputs();
        CheckInclination();
    }

    public bool IsInRightZone()
    {
        return _checker.IsInRightZone();
    }

    void CheckInclination()
    {
        var unloadedCargo = UnloadCargo();
        IsUnloading = false;
        if (unloadedCargo > 0)
        {
            var deltaCargo = container.AddCargo(-unloadedCargo, false);
            // What is left is set as from others, so that a manager counting the load (the physic one) goes on from it.
            container.SetCargoRatioFromOthers(container.GetCargoRatio);
            UpdateUnloadZone(-deltaCargo);
            IsUnloading = deltaCargo < 0 || IsUnloading;
        }
    }

    void CheckInputs()
    {
        // Each action id maps to a fixed ratio. If several are pressed in one frame, they apply in
        // order and the last one wins.
        if (inputService.GetButtonDown(weight0))
            container.SetCargoRatioFromOthers(0);
        if (inputService.GetButtonDown(weight25))
            container.SetCargoRatioFromOthers(.25f);
        if (inputService.GetButtonDown(weight50))
            container.SetCargoRatioFromOthers(.5f);
        if (inputService.GetButtonDown(weight75))
            container.SetCargoRatioFromOthers(.75f);
        if (inputService.GetButtonDown(weight100))
            container.SetCargoRatioFromOthers(1);
    }

    float UnloadCargo()
    {
        float unloadedCargo = 0;

        // The sign of the cross product's x component makes tilt one way positive and the other
        // negative. With a positive start angle, only the positive side can start unloading.
        sign = Vector3.Cross(angleSign, transform.up).x > 0 ? -1 : 1;

        inclination = sign * Vector3.Angle(Vector3.down, -transform.up);

        if (inclination >= degreesToBeginUnload)
        {
            inclinationNormalized = (inclination - degreesToBeginUnload) / (degreesToEndUnload - degreesToBeginUnload);
            // Cargo is removed until the ratio falls to 1 minus the normalized tilt. With 45 and
            // 80 degrees, a tilt of 62.5 gives 0.5, so a ratio of 0.8 removes 0.3 × 10000 = 3000
            // this frame.
            unloadedCargo = cargoUnloadRate * Mathf.Clamp(container.GetCargoRatio - (1 - inclinationNormalized), 0, 1);
        }

        return unloadedCargo;
    }

    void UpdateUnloadZone(float addedCargo)
    {
        if (_checker._unloadZoneContainers.Count > 0 && addedCargo != 0)
        {
            // Only the first zone receives cargo, always typed as sand, so that zone's own type
            // filter decides whether it counts.
            _checker._unloadZoneContainers[0].AddCargo(addedCargo, CargoType.SAND);
        }
    }

    public bool IsUnloadingAtSafeHeight()
    {
        return _checker.IsUnloadingAtSafeHeight();
    }
}
