using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.SimulatorModes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Gives each optional cargo piece its recorded position once, rebuilding plates and wheel
    /// pivots through their creators.
    /// </summary>
    public class ReplayOptionalCargoPlayer : ReplayBasePlayer<ReplayMultipleIntData>
    {
        private List<VehicleTextureDescriptor> descriptors;
        private bool firstFrame = true;
        private int length;

        /// <summary>
        /// The texture descriptors under the cargo, inactive ones included, without the ones that
        /// are a cargo themselves; shared with the recorder so both index them alike.
        /// </summary>
        public static List<VehicleTextureDescriptor> GetPieces(GameObject cargo)
        {
            // Inactive pieces are included so the count and the order match the recorder's,
            // whatever is active at the time.
            List<VehicleTextureDescriptor> pieces = new List<VehicleTextureDescriptor>(cargo.GetComponentsInChildren<VehicleTextureDescriptor>(true));
            pieces.RemoveAll(piece => ObjectUtil.IsNotNull(piece.GetComponent<CargoDescriptor>()));
            return pieces;
        }

        public override void InitPlayer()
        {
            // Index i in each recorded frame refers to descriptors[i], so the list must be built
            // the same way as when recording.
            descriptors = GetPieces(gameObject);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // This is the piece count the recorder wrote as a short, and it is the number of ints
            // in every frame.
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            // Frames come as a frame number followed by its data, and a frame number of -1 ends
            // the list.
            for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
            {
                ReplayMultipleIntData data = new ReplayMultipleIntData(length);
                data.Read(reader);
                RecordData.Add(frame, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            // Cargo is placed only on the first Play call. Later indices, including seeking back,
            // leave it as it is.
            if (!firstFrame)
            {
                return;
            }

            ReplayMultipleIntData data = RecordData.Get(index);
            // Pieces that are neither plates nor wheel pivots keep their slot in the data but are
            // skipped.
            for (int i = 0; i < length; i++)
            {
                if (descriptors[i] is PlateDescriptor)
                {
                    PlateCreator creator = DescriptorCreators<PlateDescriptor, PlateCreator>.Create(descriptors[i].gameObject);
                    // The creator is set up in replay mode first. The recorded position goes in
                    // before SetSettings, so the settings are built from it.
                    creator.InitializeCreator(Mode.Replay);
                    SetPosition(creator.Descriptor, data.Status[i]);
                    creator.SetSettings();
                }
                else if (descriptors[i] is WheelsPivotDescriptor)
                {
                    WheelPivotCreator creator = DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>.Create(descriptors[i].gameObject);
                    creator.InitializeCreator(Mode.Replay);
                    SetPosition(creator.Descriptor, data.Status[i]);
                    creator.SetSettings();
                }
            }

            firstFrame = false;
        }

        private static void SetPosition(VehicleTextureDescriptor descriptor, int value)
        {
            foreach (VehicleTextureDescriptor.MyList pivot in descriptor.TransformPivots)
            {
                // Every pivot of the piece gets the same recorded value.
                pivot.ObjectPositionY = value;
            }
        }
    }
}
