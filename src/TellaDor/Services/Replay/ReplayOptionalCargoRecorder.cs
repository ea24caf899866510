using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Stores once, at start, the position chosen for each optional cargo piece (plates and wheel
    /// pivots under a cargo): the first pivot's Y of every texture descriptor that is not the cargo
    /// itself.
    /// </summary>
    public class ReplayOptionalCargoRecorder : ReplayBaseRecorder
    {
        private List<VehicleTextureDescriptor> descriptors;
        private ReplayMultipleIntData value;

        public override RecorderID ID => RecorderID.OPTIONAL_CARGO_PIECES;

        protected override void Init()
        {
            descriptors = ReplayOptionalCargoPlayer.GetPieces(gameObject);
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)descriptors.Count);
        }

        protected override void DoRecord()
        {
            int[] positionY = new int[descriptors.Count];
            for (int i = 0; i < descriptors.Count; i++)
            {
                positionY[i] = descriptors[i].TransformPivots[0].ObjectPositionY;
            }

            value = new ReplayMultipleIntData(positionY);
            value.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // One record for the whole session.
            return FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<CargoDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
