/*
 * Records the rotation of the first front wheel only. A sample is written on the first frame or
 * whenever the wheel's rotation no longer equals the last written one.
 */
using System.Linq;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleWheelsRecorder : ReplayBaseRecorder
    {
        private ReplayRotationData currentRotation;
        private Transform recordableWheel;

        public override RecorderID ID => RecorderID.TRAFFICVEHICLE_WHEELS;
    
        protected override void Init()
        {
            // First throws if FrontWheels is empty, although ShouldAddRecorder only checks that
            // the descriptor exists.
            recordableWheel = GetComponent<WheelsPivotDescriptor>().FrontWheels.First();
            currentRotation = new ReplayRotationData(recordableWheel);
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            // Replaces the comparison baseline with the sample just written.
            currentRotation = new ReplayRotationData(recordableWheel); 
            currentRotation.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // The stored rotation is compared with the wheel's world rotation, while the player
            // applies it as a local rotation.
            return !currentRotation.Rotation.Equals(recordableWheel.rotation)|| FirstFrame;
        }
    
        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<WheelsPivotDescriptor>());
        }
    
        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 2;
            MemoryReservationInKiloBytes = 1500;
        }

    }
}
