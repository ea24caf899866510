using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Shows or hides each optional object of the vehicle as recorded, in the descriptor's order.
    /// </summary>
    public class ReplayUserVehicleOptionalGoPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        private OptionalGameObjectsDescriptor descriptor;
        private int length;

        public override void InitPlayer()
        {
            descriptor = GetComponent<OptionalGameObjectsDescriptor>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // The number of flags per frame is stored once, as a 16-bit count.
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
            {
                // Each frame holds exactly the stored count of flags.
                ReplayMultipleBoolData data = new ReplayMultipleBoolData(length);
                data.Read(reader);
                RecordData.Add(frame, data);
            }
            // Closes the timeline at the replay's last index so that Get can answer any index up
            // to it.
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleBoolData data = RecordData.Get(index);
            // The descriptor must list at least as many objects as were recorded, in the same
            // order.
            for (int i = 0; i < length; i++)
            {
                descriptor.optionalGameObjects[i].SetActive(data.Status[i]);
            }
        }
    }
}
