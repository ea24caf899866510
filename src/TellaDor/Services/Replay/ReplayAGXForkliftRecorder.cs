/*
 * Records forklift part transforms for replay. Init gathers the parts in a fixed order, and
 * WriteDefaultData stores their count, which the player reads back to size each frame. DoRecord
 * then writes a fresh snapshot of all parts on each frame that HasToRecord allows.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using VehicleDynamics.Descriptors.Algoryx;

namespace TellaDor.Services.Replay
{
    public class ReplayAGXForkliftRecorder : ReplayBaseRecorder
    {
        #region Public methods

        public override RecorderID ID => RecorderID.AGXFORKLIFT;

        #endregion
   
        #region Private methods

        private DataTypes.ReplayMultipleTransformData _data;
        private List<Transform> _forkliftComponents = new List<Transform>();

        protected override void WriteDefaultData()
        {
            // Written as a short, which the player reads back with ReadInt16.
            Writer.Write((short) _forkliftComponents.Count);
        }

        protected override void Init()
        {
            var forkPartsDescriptor = GetComponent<AGXFrontForkPartsDescriptor>();
            var isForkWithNails = forkPartsDescriptor.OuterLeftForkNail != null && forkPartsDescriptor.OuterRightForkNail != null;

            // Eight fixed entries come first, then both outer nails when present, then the wheels.
            // A forklift without outer nails and with four wheels gives 8 + 4 = 12 parts, so 12 is
            // written as the count.
            _forkliftComponents.Add(forkPartsDescriptor.Back.transform);
            _forkliftComponents.Add(forkPartsDescriptor.Chasis.transform);
            _forkliftComponents.Add(forkPartsDescriptor.ExtColumn.transform);
            _forkliftComponents.Add(forkPartsDescriptor.IntColumn.transform);
            _forkliftComponents.Add(forkPartsDescriptor.LeftForkNail.transform); 
            _forkliftComponents.Add(forkPartsDescriptor.MidColumn.transform);
            _forkliftComponents.Add(forkPartsDescriptor.RightForkNail.transform);
            _forkliftComponents.Add(forkPartsDescriptor.LeftForkNail.transform); 
   
            if (isForkWithNails)
            {
                _forkliftComponents.Add(forkPartsDescriptor.OuterRightForkNail.transform); 
                _forkliftComponents.Add(forkPartsDescriptor.OuterLeftForkNail.transform);  
            }

            for (var i = 0; i < forkPartsDescriptor.Wheels.Count; i++)
            {
                _forkliftComponents.Add(forkPartsDescriptor.Wheels[i]);
            }

            _data = new DataTypes.ReplayMultipleTransformData(_forkliftComponents);
        }

        protected override void DoRecord()
        {
           
            // A new snapshot is built from the current transforms on every recorded frame instead
            // of reusing the one from Init.
            _data = new DataTypes.ReplayMultipleTransformData(_forkliftComponents);
            _data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Whether a frame is written is left to ReplayUtils.AnyHasMoved over all parts.
            return ReplayUtils.AnyHasMoved(_forkliftComponents);
        }

        public override bool ShouldAddRecorder()
        {
            // Added only to objects carrying the fork parts descriptor, which Init relies on.
            return ObjectUtil.IsNotNull(GetComponent<AGXFrontForkPartsDescriptor>());    
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            MemoryReservationInKiloBytes = 500;
        }

        protected override void Dispose()
        {
            base.Dispose();
            if (_forkliftComponents != null)
            {
                _forkliftComponents.Clear();
                _forkliftComponents = null;
            }            
        }

        #endregion
    }
}
