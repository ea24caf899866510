/*
 * Plays back snowplow blade poses. InitPlayer collects blade transforms from the left rotate,
 * right rotate and lift containers, in that order. This order must match the recorder's so each
 * recorded transform lands on the same blade. LoadData reads a short count and then timestamped
 * frames until a -1 timestamp. Play writes each frame's world position and Euler rotation onto the
 * first length transforms.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
   public class ReplaySnowplowBladesPlayer : ReplayBasePlayer<ReplayMultipleTransformData> {
      /// <summary>
      /// Transform count read from the recording header. It bounds the Play loop and sizes each
      /// frame that is read.
      /// </summary>
      private int length;

      private List<Transform> bladeComponents = new List<Transform>();

      ReplayMultipleTransformData current;
      ReplayMultipleTransformData next;

      public override void InitPlayer() {
         SnowPlowDescriptor sPlowDescriptor = GetComponent<SnowPlowDescriptor>();
         foreach (var item in sPlowDescriptor.snowplowContainer.RotateLeftBladeContainer) {
            bladeComponents.Add(item.Component.transform);
         }

         foreach (var item in sPlowDescriptor.snowplowContainer.RotateRightBladeContainer) {
            bladeComponents.Add(item.Component.transform);
         }

         foreach (var item in sPlowDescriptor.snowplowContainer.LiftBladeContainer) {
            bladeComponents.Add(item.Component.transform);
         }
      }

      public override void LoadDefaultData(BinaryReader reader) {
         length = reader.ReadInt16();
      }

      public override void LoadData(BinaryReader reader, int lastIndex) {
         LoadDefaultData(reader);

         // Each loop pass reads an int timestamp, and -1 ends the timeline.
         for (int timestamp = reader.ReadInt32(); timestamp != -1; timestamp = reader.ReadInt32()) {
            ReplayMultipleTransformData data = new ReplayMultipleTransformData(length);
            data.Read(reader);

            RecordData.Add(timestamp, data);
         }

         RecordData.FinishTimeline(lastIndex);
      }

      protected override void DoDestroy() {
         bladeComponents.Clear();
         bladeComponents = null;
      }

      public override void Play(int index) {
         ReplayMultipleTransformData data = RecordData.Get(index);

         for (int i = 0; i < length; i++) {
            bladeComponents[i].position = data.Transforms[i].Position;
            bladeComponents[i].eulerAngles = data.Transforms[i].Rotation;
         }
      }
   }
}
