/*
 * Wraps a UserVehicle record together with helpers for its motor vehicle and trailers. Init
 * resolves the record by id, stores it as the base item, and then builds one MotorVehicleHelper
 * and one TrailerHelper per trailer id, in order. Every other member reads a typed object out of
 * item.values by an integer id, so Init must run first. The StudioVariables accessors each read
 * the object under id 13 again and return a single field from it. Most properties check Exists and
 * return null when the value is absent; HudData, VehicleAllowedLanes and
 * HudConfigurationParameters read without checking.
 */
using System.Collections.Generic;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.Statistics;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDatabase.DataModel;
using VehicleDynamics;
using Object = UnityEngine.Object;
using TellaDor.Services.SceneryService;

namespace VehicleDatabase
{
    /// <summary>
    /// Wrap the UserVehicle class o manage the various components that make up the complete installation
    /// </summary>
    public class UserVehicleHelper : VehicleHelper
    {
        public UserVehicle UserVehicle { get; private set;}
        public MotorVehicleHelper MotorVehicle { get; private set;}
        public List<TrailerHelper> Trailers { get; private set;}

        public string MenuKey => UserVehicle.key;
        
        /// <summary>
        /// GetById returns null when no user vehicle has this id, and the following
        /// UserVehicle.motorVehicleId access then throws. A missing motor vehicle or trailer id
        /// does not throw here: the helper's Init just leaves its wrapped item null.
        /// </summary>
        public override void Init(DataModel.UserData userData, int id)
        {
            UserVehicle = userData.userVehicles.GetById(id);
            item = UserVehicle;
            MotorVehicle = new MotorVehicleHelper();
            MotorVehicle.Init(userData, UserVehicle.motorVehicleId);
            // Each call builds a new Trailers list, so a second Init discards the earlier helpers.
            // Trailers[i] always corresponds to trailersId[i]; a repeated id yields two separate
            // helpers over the same record.
            int numTrailers = UserVehicle.trailersId.Count;
            Trailers = new List<TrailerHelper>();
            for (int i = 0; i < numTrailers; i++)
            {
                TrailerHelper header = new TrailerHelper();
                int trailerID = UserVehicle.trailersId[i];
                header.Init(userData, trailerID);
                Trailers.Add(header);
            }
        }


        #region StudioVariables
        /// <summary>
        /// Every accessor below re-reads id 13 on each call rather than caching. The `as` cast
        /// gives null if the stored object is not HUDConfigurationParametersData, and the member
        /// access then throws NullReferenceException.
        /// </summary>
        public bool LongitudinalLoadPosition()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.LongitudinalLoadPosition;
        }

        public bool VerticalLoadPosition()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.VerticalLoadPosition;
        }
        
        public bool LateralLoadPosition()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.LateralLoadPosition;
        }
        
        /// <summary>
        /// Returns the AllowableLoadTypeList member of the id 13 object. AllowableLoadType, just
        /// below, is a separate boolean on the same object.
        /// </summary>
        public List<LoadTypeId> AllowableLoadTypeList()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.AllowableLoadTypeList;
        }
        
        public bool AllowableLoadType()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.AllowableLoadType;
        }
        
        /// <summary>
        /// The method name differs from the field it returns: it reads AllowablePILoadCategory.
        /// </summary>
        public bool AllowableLoadLevel()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.AllowablePILoadCategory;
        }
        
        public bool Inclinometer()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.Inclinometer;
        }
        
        public bool AllowableLoadViscosity()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.AllowableLoadViscosity;
        }
        
        public bool SpeedLimiterOnBoard()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.SpeedLimiterOnBoard;
        }
        
        public bool ParkingSensorOnBoard()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.ParkingSensorOnBoard;
        }
        
        public bool BrakeAssistantDevice()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.BrakeAssistantDevice;
        }
        
        public bool CruiseSpeedOnBoard()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.CruiseSpeedOnBoard;
        }
        
        /// <summary>
        /// Returns the BlindSpotOnBoard field, despite the doubled suffix in the method name.
        /// </summary>
        public bool BlindSpotOnBoardOnBoard()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.BlindSpotOnBoard;
        }
        
        /// <summary>
        /// The Has* methods return boolean flags stored in the configuration; they do not test
        /// whether any value exists in item.values.
        /// </summary>
        public bool HasSnowThickness()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.SnowThickness;
        }
        
        public bool HasChainsAvailable()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.AvailableChains;
        }
        
        public bool HasWindDirection()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.WindDirection;
        }
        
        public bool HasWindIntensity()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.WindIntensity;
        }
        
        public bool ABS()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.ABS;
        }
        
        public bool ASR()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.ASR;
        }
        
        public bool ESP()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.ESP;
        }

        public bool IsAdaptedForHandicapped()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.IsAdaptedForHandicapped;
        }
        
        /// <summary>
        /// Unlike most of the region, this returns the VehicleType enum value and not a flag.
        /// </summary>
        public VehicleType VehicleType()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.VehicleType;
        }

        public List<TrafficObstacles> TrafficObstacles()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.TrafficObstacles;
        }

        public List<TransmissionType> TransmissionTypeList()
        {
            HUDConfigurationParametersData hudConfigurationParams = item.values.ReadObject(13) as HUDConfigurationParametersData;
            return hudConfigurationParams.TransmissionTypeList;
        }
        #endregion


        
        /// <summary>
        /// Reads id 8 without calling Exists first, unlike most properties here. If the stored
        /// object is not HUDVehicleData, the `as` cast yields null.
        /// </summary>
        public HUDVehicleData HudData => item.values.ReadObject(8) as HUDVehicleData;
        /// <summary>
        /// Optional values follow the same pattern: check Exists(id), then cast with `as`. A
        /// missing id gives null, and a stored object of the wrong type also gives null.
        /// </summary>
        public CustomServicesDefinition CustomServiceImpl => item.values.Exists(14)? item.values.ReadObject(14) as CustomServicesDefinition: null;
        public CameraVehicleData CameraData => item.values.Exists(0)? item.values.ReadObject(0) as CameraVehicleData: null;
        public VehicleCameraSettings CameraSettings => item.values.Exists(5)? item.values.ReadObject(5) as VehicleCameraSettings: null;
        public HUDConfigurationParametersData HudConfigurationParameters => item.values.ReadObject(13) as HUDConfigurationParametersData;
        public VehicleAllowedLanes VehicleAllowedLanes => item.values.ReadObject(12) as VehicleAllowedLanes;
        public InfractionFilter InfractionFilter => item.values.Exists(9)? item.values.ReadObject(9) as InfractionFilter: null;
        public TelemetryFilter TelemetryFilter => item.values.Exists(11)? item.values.ReadObject(11) as TelemetryFilter: null;
        /// <summary>
        /// When id 6 is absent, it falls back to the "DefaultTelemetryToBabel" asset loaded through
        /// Resources.Load on every access. Resources.Load returns null if no such asset exists.
        /// </summary>
        public TelemetryToBabel TelemetryToBabel => item.values.Exists(6)? item.values.ReadObject(6) as TelemetryToBabel: (TelemetryToBabel)Resources.Load("DefaultTelemetryToBabel");
        public StatisticsFilter StatisticsFilter => item.values.Exists(4)? item.values.ReadObject(4) as StatisticsFilter: null;
        public VehicleSounds VehicleSounds => item.values.Exists(3)? item.values.ReadObject(3) as VehicleSounds: null;
        /// <summary>
        /// CommonGraph (id 7) and HandicappedGraph (id 10) both read through GetValue and share the
        /// same settings type.
        /// </summary>
        public PassengersGraphSetting CommonGraph => GetValue<PassengersGraphSetting>(7);
        public PassengersGraphSetting HandicappedGraph => GetValue<PassengersGraphSetting>(10);
        
        /// <summary>
        /// Unlike the `as` pattern above, this casts through object. A stored value of the wrong
        /// type therefore throws InvalidCastException instead of yielding null, while a missing id
        /// still returns null.
        /// </summary>
        private T GetValue<T>(int id) where T : Object
        {
            return item.values.Exists(id)? (T)(object)item.values.ReadObject(id): null;
        }
    }
}
