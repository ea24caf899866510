/*
 * Records this object's world position and rotation. Objects named TrafficCrash, or carrying
 * vehicle-light or police-light components, are skipped. After the first frame a sample is written
 * only when the object has moved and is within 500 units of the main vehicle, at the origin, or at
 * the scenery's unused-assets position. Dispose appends one final frame, placed Rate after
 * lastIndex, that puts the object at the unused-assets position with zero rotation.
 */
using VehicleDynamics;
using TellaDor.Configuration;
using TellaDor.Services.SceneryService;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayTransformRecorder : ReplayBaseRecorder
    {
	    private const int MaxRecordDistance = 500;

        public override RecorderID ID => RecorderID.TRANSFORM;
	
        [Zenject.Inject] private IVehicleService vehicleService;
        [Zenject.Inject] private IConfiguration _configuration;
        private ReplayTransformData data;
        TellaDor.Services.SceneryService.BasicScenerySetting _basicScenerySetting;
        public BasicScenerySetting Setting
        {
            get
            {
                if (_basicScenerySetting != null)
                    return _basicScenerySetting;
                // The setting is fetched from configuration on first use and cached after that.
                return _basicScenerySetting = _configuration.GetSetting<BasicScenerySetting>();
            }
        }

        protected override void WriteDefaultData()
        {
        }
	    protected override void Init()
	    {
		    data = new ReplayTransformData(transform);
	    }

	    protected override void Dispose()
	    {
		    // The frame number is written by hand ahead of the data, matching the
		    // frame-then-record layout that the players read.
		    Writer.Write(lastIndex+Rate);
		    data = new ReplayTransformData(Setting.unusedAssetsPosition,UnityEngine.Vector3.zero);
		    data.Write(Writer);
	    }

	    protected override void DoRecord()
	    {
		    data = new ReplayTransformData(transform);
		    data.Write(Writer);
	    }

	    protected override bool HasToRecord()
	    {
		    // The origin and unused-position checks let a move onto those spots be recorded even
		    // when the object is far from the main vehicle.
		    return (ReplayUtils.HasMoved(transform) && (IsCloseToVehicle()||IsAtZero()||IsAtUnusedPosition()))||FirstFrame;
	    }
	
        private bool IsAtZero()
        {
            // Uses a tolerance of 0.00001 units instead of exact equality.
            return UnityEngine.Vector3.Distance(UnityEngine.Vector3.zero, transform.position) < .00001f;
        }
        private bool IsAtUnusedPosition()
        {
            return UnityEngine.Vector3.Distance(transform.position,Setting.unusedAssetsPosition) < .00001f;
        }

        private bool IsCloseToVehicle()
        {
            return UnityEngine.Vector3.Distance(vehicleService.MainVehicle.Dynamics.VehicleTransform.Position, transform.position) < MaxRecordDistance;
        }

        public override bool ShouldAddRecorder()
        {
            return !name.Contains("TrafficCrash") && GetComponent<VehicleLightsDescriptor>() == null && GetComponent<TellaDor.Vehicles.PoliceLightHandler>() == null;
        }
    
        /// <summary>
        /// Defaults to a 6000 KB reservation. Objects with traffic vehicle graphics use Rate 7 and
        /// a 2000 KB reservation instead.
        /// </summary>
        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            MemoryReservationInKiloBytes = 6000;
            if (ObjectUtil.IsNotNull(GetComponent<SMKTrafficVehicleGraphicsDescriptor>()))
            {
                Rate = 7;
                MemoryReservationInKiloBytes = 2000;
            }
        }

    }
}
