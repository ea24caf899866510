/*
 * Records local scale for objects tagged ReplayScalable. A sample is written on the first frame,
 * or when the scale has changed while the object is within 500 units of the main vehicle.
 */
using VehicleDynamics;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayTransformScaleRecorder : ReplayBaseRecorder
    {
        private const int MaxRecordDistance = 500;

        public override RecorderID ID => RecorderID.TRANSFORM_SCALE;

        [Zenject.Inject] private IVehicleService vehicleService;
        private ReplayTransformScaleData data;
        /// <summary>
        /// Starts as Vector3.zero, so the first check reports a change for any nonzero scale.
        /// </summary>
        private Vector3 prevScale;

        protected override void WriteDefaultData()
        {
        }
        protected override void Init()
        {
        }

        protected override void DoRecord()
        {
            data = new ReplayTransformScaleData(transform);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // This reads as (changed and close) or first frame. HasScaleChanged runs first and
            // updates prevScale even when the object is out of range. A change made while far away
            // is therefore not seen again when the object later comes close.
            return HasScaleChanged() && IsCloseToVehicle() || FirstFrame;
        }

        private bool IsCloseToVehicle()
        {
            return Vector3.Distance(vehicleService.MainVehicle.Dynamics.VehicleTransform.Position, transform.position) < MaxRecordDistance;
        }

        private bool HasScaleChanged()
        {
            bool hasMoved = false;
            // Updates the baseline as a side effect, so a second call in the same frame returns
            // false.
            if (prevScale != transform.localScale)
            {
                prevScale = transform.localScale;
                hasMoved = true;
            }
            return hasMoved;
        }

        public override bool ShouldAddRecorder()
        {
            MultiTag tag = GetComponent<MultiTag>();
            // Objects without a MultiTag get no scale recorder.
            return tag != null && tag.ContainsTag(Tags.ReplayScalable);
        }
    
        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 7;
            MemoryReservationInKiloBytes = 3000;
        }
    }
}
