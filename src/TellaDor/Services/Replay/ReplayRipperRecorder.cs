/*
 * Records ripper poses whenever any of eight lift and tilt transforms moves. Init collects the
 * transforms in the same order the player uses, and WriteDefaultData writes their count as a short
 * for the player's header. Each DoRecord writes a fresh snapshot of all eight transforms, not just
 * the ones that moved.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
   public class ReplayRipperRecorder : ReplayBaseRecorder {
      private List<Transform> _ripperComponents = new List<Transform>();

      private ReplayMultipleTransformData _data;

      public override RecorderID ID {
         get { return RecorderID.RIPPER; }
      }

      public override bool ShouldAddRecorder() {
         return ObjectUtil.IsNotNull(GetComponent<RipperDescriptor>());
      }

      public override void DefaultConfiguration() {
         base.DefaultConfiguration();

         // Rate 6 and a 500 KB reservation replace whatever base.DefaultConfiguration assigned, so
         // the base call must stay first.
         Rate = 6;
         MemoryReservationInKiloBytes = 500;
      }

      protected override void WriteDefaultData() {
         Writer.Write((short)_ripperComponents.Count);
      }

      protected override void Init() {
         RipperDescriptor ripperDescriptor = GetComponent<RipperDescriptor>();

         _ripperComponents.Add(ripperDescriptor.liftAngle);
         _ripperComponents.Add(ripperDescriptor.tiltAngle);
         _ripperComponents.Add(ripperDescriptor.liftCylinder.axis);
         _ripperComponents.Add(ripperDescriptor.liftCylinder.link);
         _ripperComponents.Add(ripperDescriptor.liftCylinder.piston);
         _ripperComponents.Add(ripperDescriptor.tiltCylinder.axis);
         _ripperComponents.Add(ripperDescriptor.tiltCylinder.link);
         _ripperComponents.Add(ripperDescriptor.tiltCylinder.piston);

         _data = new ReplayMultipleTransformData(_ripperComponents);
      }

      protected override void DoRecord() {
         // A new snapshot is built on every call, so the one built in Init is replaced before it
         // is ever written.
         _data = new ReplayMultipleTransformData(_ripperComponents);
         _data.Write(Writer);
      }

      protected override bool HasToRecord() {
         return ReplayUtils.AnyHasMoved(_ripperComponents);
      }

      protected override void Dispose() {
         if (ObjectUtil.IsNotNull(_ripperComponents)) {
            _ripperComponents.Clear();
            _ripperComponents = null;
         }

         base.Dispose();
      }
   }
}
