/*
 * Replays the sand cargo animation of every SandCargoDescriptor on the object by forcing each
 * animator into its Cargo state at a recorded normalized time. InitPlayer gathers the descriptors
 * and prepares their animators. LoadData reads a short count and then timestamped frames up to a
 * -1 timestamp, and Play applies the frame at an index. Pause and Unpause disable and re-enable
 * every animator, so the animators stop advancing while paused.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
   public class ReplaySandCargoAnimationPlayer : ReplayBasePlayer<ReplayMultipleAnimationFloatData> {

      private SandCargoDescriptor _descriptor;
      private SandCargoDescriptor[] _descriptors;
      private ReplayMultipleAnimationFloatData _lastData;

      private int _length;

      public override void InitPlayer() {
         _descriptors = GetComponents<SandCargoDescriptor>();

         foreach (SandCargoDescriptor d in _descriptors) {
            AnimatorUtils.InitAnimatorWithoutWarnings(d.SandAnimator);
         }

         _lastData = new ReplayMultipleAnimationFloatData();
      }

      public override void Play(int index) {
         ReplayMultipleAnimationFloatData data = RecordData.Get(index);

         _lastData = data;

         for (int j = 0; j < data.Status.Count; j++) {
            // Recorded value j goes to descriptor j, so the component order must match the
            // recorder's. Layer 0 is used, and a normalized time of 0.5 jumps halfway through the
            // state.
            _descriptors[j].SandAnimator.Play("Cargo", default(int), data.Status[j]);
         }
      }

      public override void LoadDefaultData(BinaryReader reader) {
         _length = reader.ReadInt16();
      }

      public override void LoadData(BinaryReader reader, int lastIndex) {
         LoadDefaultData(reader);

         for (int timestamp = reader.ReadInt32(); timestamp != -1; timestamp = reader.ReadInt32()) {
            ReplayMultipleAnimationFloatData data = new ReplayMultipleAnimationFloatData(_length);
            data.Read(reader);

            RecordData.Add(timestamp, data);
         }

         RecordData.FinishTimeline(lastIndex);
      }

      public override void Pause() {
         for (int i = 0; i < _descriptors.Length; i++) {
            _descriptors[i].SandAnimator.enabled = false;
         }
      }

      public override void Unpause() {
         for (int i = 0; i < _descriptors.Length; i++) {
            _descriptors[i].SandAnimator.enabled = true;
         }
      }

      protected override void DoDestroy() {
         base.DoDestroy();

         if (_lastData != null) {
            _lastData.Clear();
         }
         _lastData = null;

         if (ObjectUtil.IsNotNull(_descriptors)) {
            _descriptors = null;
         }
      }
   }
}
