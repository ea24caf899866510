/*
 * Records an excavator loader's articulated parts as transform snapshots whenever any of them has
 * moved. The parts are five pivot axes and four hydraulic cylinders, each contributing its axis,
 * piston and link. Init builds the list in a fixed order, and WriteDefaultData writes its length.
 * Each DoRecord then writes a ReplayMultipleTransformData of every part in that order, so list
 * order and the header count together define the stream a reader must follow.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayExcavatorLoaderRecorder : ReplayBaseRecorder
    {
        List<Transform> _excavatorComponents = new List<Transform>();
        ReplayMultipleTransformData _data;

        public override RecorderID ID
        {
            get { return RecorderID.EXCAVATOR_LOADER_TRANSFORMS; }
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ExcavatorLoaderDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 6;
            MemoryReservationInKiloBytes = 500;
        }

        protected override void WriteDefaultData()
        {
            // The count written here is always 17: five axes plus three transforms for each of
            // four cylinders.
            Writer.Write((short) _excavatorComponents.Count);
        }

        protected override void Init()
        {
            ExcavatorLoaderDescriptor excavator = GetComponent<ExcavatorLoaderDescriptor>();
            
            // The boom, rear bucket, front bucket, arm and swing axes come first, in this order.
            _excavatorComponents.Add(excavator.boomAxis);
            _excavatorComponents.Add(excavator.rearBucketAxis);
            _excavatorComponents.Add(excavator.frontBucketAxis);
            _excavatorComponents.Add(excavator.armAxis);
            _excavatorComponents.Add(excavator.swingAxis);


            // The cylinders follow, each adding axis, piston and link in that order. Reordering
            // any line changes the recorded format.
            _excavatorComponents.Add(excavator.boomToArmUpCylinder.axis);
            _excavatorComponents.Add(excavator.boomToArmUpCylinder.piston);
            _excavatorComponents.Add(excavator.boomToArmUpCylinder.link);

            _excavatorComponents.Add(excavator.boomToArmDownCylinder.axis);
            _excavatorComponents.Add(excavator.boomToArmDownCylinder.piston);
            _excavatorComponents.Add(excavator.boomToArmDownCylinder.link);

            _excavatorComponents.Add(excavator.boomToSwingCylinder.axis);
            _excavatorComponents.Add(excavator.boomToSwingCylinder.piston);
            _excavatorComponents.Add(excavator.boomToSwingCylinder.link);

            _excavatorComponents.Add(excavator.bucketToBoomCylinder.axis);
            _excavatorComponents.Add(excavator.bucketToBoomCylinder.piston);
            _excavatorComponents.Add(excavator.bucketToBoomCylinder.link);

            _data = new ReplayMultipleTransformData(_excavatorComponents);
        }

        protected override void DoRecord()
        {
            _data = new ReplayMultipleTransformData(_excavatorComponents);
            _data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Entries are written only when AnyHasMoved reports movement. There is no first-frame
            // term here.
            return ReplayUtils.AnyHasMoved(_excavatorComponents);
        }

        protected override void Dispose()
        {
            if (_excavatorComponents != null)
            {
                // The list is cleared and set to null before base disposal runs.
                _excavatorComponents.Clear();
                _excavatorComponents = null;
            }
            base.Dispose();
        }
    }
}
