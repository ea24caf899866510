/*
 * Holds a fixed set of per-scenario HUD options as serialized fields on a ScriptableObject asset,
 * filled in the Unity inspector, and exposes each one read-only through an expression-bodied
 * getter. Most entries are on/off flags; the others are two lists of load and transmission types,
 * two vehicle-type enums and a list of traffic obstacles. Nothing here validates the values or
 * ties a flag to its related list, so readers get each value exactly as it was stored.
 */
using TellaDor.HUD;
using System.Collections.Generic;
using UnityEngine;

public class HUDConfigurationParametersData : ScriptableObject
{
    [SerializeField] bool _longitudinalLoadPosition;

    [SerializeField] bool _verticalLoadPosition;

    [SerializeField] bool _lateralLoadPosition;

    [SerializeField] bool _allowableLoadType;

    /// <summary>
    /// Stored and read independently of the _allowableLoadType flag above it, so this list is
    /// returned even when that flag is false.
    /// </summary>
    [SerializeField] List<LoadTypeId> _allowableLoadTypeList;

    [SerializeField] bool _allowableLoadViscosity;

    [SerializeField] bool _allowablePILoadCategory;

    [SerializeField] List<TransmissionType> _transmissionTypeList;

    [SerializeField] bool _speedLimiterOnBoard;

    [SerializeField] bool _cruiseSpeedOnBoard;

    [SerializeField] bool _blindSpotOnBoard;

    [SerializeField] bool _parkingSensorOnBoard;

    [SerializeField] bool _brakeAssistantDevice;

    [SerializeField] bool _snowThickness;

    [SerializeField] bool _availableChains;

    /// <summary>
    /// Kept separate from _vehicleType below; the two use different enum types and neither is
    /// derived from the other.
    /// </summary>
    [SerializeField] TellaDor.Services.Infraction.UserVehicleType _userVehicleType;

    [SerializeField] bool _windDirection;

    [SerializeField] bool _windIntensity;

    [SerializeField] bool _aBS;

    [SerializeField] bool _aSR;

    [SerializeField] bool _eSP;

    [SerializeField] bool _inclinometer;

    [SerializeField] bool _isAdaptedForHandicapped;

    [SerializeField] VehicleType _vehicleType;

    /// <summary>
    /// This field is serialized, so it is set in the inspector like the other values.
    /// </summary>
    [SerializeField] List<TellaDor.Services.TrafficObstacles> _trafficObstacles;

    #region Getters
    /// <summary>
    /// The getters return the stored values directly, and the list getters hand out the serialized
    /// list itself rather than a copy, so a caller that adds or removes items changes what every
    /// other reader of this asset sees.
    /// </summary>
    public bool LongitudinalLoadPosition => _longitudinalLoadPosition;
    public bool VerticalLoadPosition => _verticalLoadPosition;
    public bool LateralLoadPosition => _lateralLoadPosition;
    public bool AllowableLoadType => _allowableLoadType;
    public List<LoadTypeId> AllowableLoadTypeList => _allowableLoadTypeList;
    public bool AllowableLoadViscosity => _allowableLoadViscosity;
    public bool AllowablePILoadCategory => _allowablePILoadCategory;
    public List<TransmissionType> TransmissionTypeList => _transmissionTypeList;
    public bool SpeedLimiterOnBoard => _speedLimiterOnBoard;
    public bool CruiseSpeedOnBoard => _cruiseSpeedOnBoard;
    public bool BlindSpotOnBoard => _blindSpotOnBoard;
    public bool ParkingSensorOnBoard => _parkingSensorOnBoard;
    public bool BrakeAssistantDevice => _brakeAssistantDevice;
    public bool SnowThickness => _snowThickness;
    public bool AvailableChains => _availableChains;
    public TellaDor.Services.Infraction.UserVehicleType UserVehicleType => _userVehicleType;
    public bool WindDirection => _windDirection;
    public bool WindIntensity => _windIntensity;
    public bool ABS => _aBS;
    public bool ASR => _aSR;
    public bool ESP => _eSP;
    public bool Inclinometer => _inclinometer;
    public bool IsAdaptedForHandicapped => _isAdaptedForHandicapped;
    public VehicleType VehicleType => _vehicleType;
    public List<TellaDor.Services.TrafficObstacles> TrafficObstacles => _trafficObstacles;
    #endregion
}
