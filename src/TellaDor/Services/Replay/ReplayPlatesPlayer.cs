using System.IO;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.SimulatorModes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Gives the plate its recorded position on every pivot, then rebuilds it through its creator.
    /// </summary>
    public class ReplayPlatesPlayer : ReplayBasePlayer<ReplayEnumData>
    {
        private PlateDescriptor descriptor;
        private PlateCreator creator;
        private bool firstFrame = true;

        public override void InitPlayer()
        {
            descriptor = GetComponent<PlateDescriptor>();
            creator = DescriptorCreators<PlateDescriptor, PlateCreator>.Create(gameObject);
            creator.InitializeCreator(Mode.Replay);
        }

        public override void Play(int index)
        {
            ReplayEnumData currValue = RecordData.Get(index);

            // After the first frame nothing is done while the plate already holds the recorded
            // value.
            if (!firstFrame && descriptor.TransformPivots[0].ObjectPositionY == currValue.Value)
            {
                return;
            }

            foreach (VehicleTextureDescriptor.MyList pivot in descriptor.TransformPivots)
            {
                pivot.ObjectPositionY = currValue.Value;
            }

            creator.SetSettings();
            firstFrame = false;
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }
    }
}
