/*
 * Records snowplow blade poses. Init gathers blade transforms from the left rotate, right rotate
 * and lift containers in the order the player expects. WriteDefaultData stores their count as a
 * short, which the player reads to size every frame. Whenever any blade has moved, DoRecord writes
 * a fresh snapshot of every blade transform.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
   public class ReplaySnowplowBladesRecorder : ReplayBaseRecorder {
      private List<Transform> bladeComponents = new List<Transform>();

      private ReplayMultipleTransformData data;

      private ReplayMultipleTransformData lastCompared;

      public override RecorderID ID {
         get { return RecorderID.SNOWPLOW_BLADES; }
      }

      protected override void Init() {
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

         this.data = new ReplayMultipleTransformData(bladeComponents);
         this.lastCompared = new ReplayMultipleTransformData(bladeComponents);
      }

      protected override void WriteDefaultData() {
         Writer.Write((short)bladeComponents.Count);
      }

      protected override void DoRecord() {
         data = new ReplayMultipleTransformData(bladeComponents);
         data.Write(Writer);
      }

      /// <summary>
      /// A single moved blade is enough to trigger a full snapshot of all blades.
      /// </summary>
      protected override bool HasToRecord() {
         return ReplayUtils.AnyHasMoved(bladeComponents);
      }

      public override bool ShouldAddRecorder() {
         return ObjectUtil.IsNotNull(GetComponent<SnowPlowDescriptor>());
      }

      public override void DefaultConfiguration() {
         base.DefaultConfiguration();
         // Rate 6 and a 500 KB reservation replace the base values, so base.DefaultConfiguration
         // must run first.
         Rate = 6;
         MemoryReservationInKiloBytes = 500;
      }
   }
}
