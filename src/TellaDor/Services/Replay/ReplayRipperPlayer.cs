/*
 * Plays back recorded ripper poses by setting world position and Euler rotation on eight
 * transforms. InitPlayer collects the transforms in a fixed order, which must line up index for
 * index with the order the recorder writes them. LoadData reads a short count, then timestamped
 * frames until a -1 timestamp. Play copies the frame at the given index onto the transforms.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
   public class ReplayRipperPlayer : ReplayBasePlayer<ReplayMultipleTransformData> {
      private List<Transform> _ripperComponents = new List<Transform>();

      /// <summary>
      /// Transform count from the recording header. Play trusts it, so it must not exceed the eight
      /// collected transforms.
      /// </summary>
      private int _length;

      public override void InitPlayer() {
         RipperDescriptor ripperDescriptor = GetComponent<RipperDescriptor>();

         _ripperComponents.Add(ripperDescriptor.liftAngle);
         _ripperComponents.Add(ripperDescriptor.tiltAngle);
         _ripperComponents.Add(ripperDescriptor.liftCylinder.axis);
         _ripperComponents.Add(ripperDescriptor.liftCylinder.link);
         _ripperComponents.Add(ripperDescriptor.liftCylinder.piston);
         _ripperComponents.Add(ripperDescriptor.tiltCylinder.axis);
         _ripperComponents.Add(ripperDescriptor.tiltCylinder.link);
         _ripperComponents.Add(ripperDescriptor.tiltCylinder.piston);
      }

      public override void Play(int index) {
         ReplayMultipleTransformData data = RecordData.Get(index);

         for (int i = 0; i < _length; i++) {
            _ripperComponents[i].position = data.Transforms[i].Position;
            _ripperComponents[i].eulerAngles = data.Transforms[i].Rotation;
         }
      }

      public override void LoadDefaultData(BinaryReader reader) {
         _length = reader.ReadInt16();
      }

      public override void LoadData(BinaryReader reader, int lastIndex) {
         LoadDefaultData(reader);

         // Each frame is an int timestamp followed by _length transforms. A timestamp of -1 ends
         // the list.
         for (int timestamp = reader.ReadInt32(); timestamp != -1; timestamp = reader.ReadInt32()) {
            ReplayMultipleTransformData data = new ReplayMultipleTransformData(_length);
            data.Read(reader);

            RecordData.Add(timestamp, data);
         }

         RecordData.FinishTimeline(lastIndex);
      }

      protected override void DoDestroy() {
         if (ObjectUtil.IsNotNull(_ripperComponents)) {
            _ripperComponents.Clear();
            _ripperComponents = null;
         }
      }
   }
}
