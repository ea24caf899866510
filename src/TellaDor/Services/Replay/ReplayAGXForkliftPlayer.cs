/*
 * Plays back forklift part transforms written by the matching forklift recorder. InitPlayer
 * collects the same parts in the same order the recorder uses. LoadData reads the part count
 * followed by indexed frames of transforms, and Play writes one frame's positions and rotations
 * back onto the parts. Both part lists must stay in identical order, because entries are matched
 * by position only.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using VehicleDynamics.Descriptors.Algoryx;


namespace TellaDor.Services.Replay
{

    public class ReplayAGXForkliftPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        private List<Transform> _forkliftComponents = new List<Transform>();

        private int _length;

        public override void InitPlayer()
        {
            var forkPartsDescriptor = GetComponent<AGXFrontForkPartsDescriptor>();
            // Outer nails count only when both exist; if either is missing both are left out,
            // exactly as the recorder decides.
            var isForkWithNails = forkPartsDescriptor.OuterLeftForkNail != null && forkPartsDescriptor.OuterRightForkNail != null;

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
        }

        public override void Play(int index)
        {
            var replayData = RecordData.Get(index);
            // Only the first _length parts are driven, using the count read from the file rather
            // than this list's size.
            for (var i = 0; i < _length; i++)
            {
               
                _forkliftComponents[i].position = replayData.Transforms[i].Position;
                _forkliftComponents[i].eulerAngles = replayData.Transforms[i].Rotation;
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // The recorder writes the part count as a short, so it is read back as Int16.
            _length = reader.ReadInt16();
        }

        protected override void DoDestroy()
        {
            base.DoDestroy();
            _forkliftComponents.Clear();
            _forkliftComponents = null;
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            var index = reader.ReadInt32();

            // Frames are read until an index of -1, and each index is followed by _length
            // transforms.
            while (index != -1)
            {
                var insertion = new ReplayMultipleTransformData(_length);
                insertion.Read(reader);

                RecordData.Add(index, insertion);

                index = reader.ReadInt32();
            }

            RecordData.FinishTimeline(lastIndex);
        }
    }
}
