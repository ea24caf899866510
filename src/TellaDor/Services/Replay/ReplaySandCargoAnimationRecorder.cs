/*
 * Records the normalized playback time of the Cargo state on layer 0 of every sand animator on the
 * object. Init prepares the animators and takes a first snapshot, and WriteDefaultData writes that
 * snapshot's length as a short. HasToRecord compares a fresh reading against the last written
 * list. DoRecord takes and writes a new snapshot, which becomes the next baseline.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
   public class ReplaySandCargoAnimationRecorder : ReplayBaseRecorder {

      private SandCargoDescriptor _descriptor;
      private SandCargoDescriptor[] _descriptors;
      private ReplayMultipleAnimationFloatData _currentStatus;

      public override RecorderID ID {
         get { return RecorderID.SANDCARGO_ANIMATION; }
      }

      protected override void WriteDefaultData() {
         Writer.Write((short)_currentStatus.Status.Count);
      }

      protected override void Init() {
         _descriptors = GetComponents<SandCargoDescriptor>();

         foreach (SandCargoDescriptor d in _descriptors) {
            AnimatorUtils.InitAnimatorWithoutWarnings(d.SandAnimator);
         }

         _currentStatus = GetAnimatorStatus();
      }

      private ReplayMultipleAnimationFloatData GetAnimatorStatus() {
         return new ReplayMultipleAnimationFloatData(GetAnimatorsValue());
      }

      private List<float> GetAnimatorsValue() {
         var statuses = new float[_descriptors.Length];

         // An animator that is missing or disabled reads 0. One in any other state also keeps the
         // array's default of 0.
         for (int i = 0; i < _descriptors.Length; i++) {
            if (ObjectUtil.IsNull(_descriptors[i].SandAnimator) || !_descriptors[i].SandAnimator.enabled) {
               statuses[i] = 0f;
            } else if (_descriptors[i].SandAnimator.GetCurrentAnimatorStateInfo(0).IsName("Cargo")) {
               statuses[i] = _descriptors[i].SandAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            }
         }

         return statuses.ToList();
      }

      protected override void DoRecord() {
         _currentStatus = GetAnimatorStatus();
         _currentStatus.Write(Writer);
      }

      protected override bool HasToRecord() {
         // Changed values count only while at least one animator is in Cargo. For example,
         // baseline [0.2, 0] and reading [0.5, 0] is recorded, but a drop to all zeros after every
         // animator leaves Cargo is not written.
         if (!_currentStatus.Status.SequenceEqual(GetAnimatorsValue())) {
            return _descriptors.Any(item => item.SandAnimator.GetCurrentAnimatorStateInfo(0).IsName("Cargo"));
         }

         return false;
      }

      public override bool ShouldAddRecorder() {
         return ObjectUtil.IsNotNull(GetComponent<SandCargoDescriptor>());
      }

      public override void DefaultConfiguration() {
         base.DefaultConfiguration();

         Rate = 8;
      }

      protected override void Dispose() {
         if (_currentStatus != null) {
            _currentStatus.Clear();
         }
         _currentStatus = null;

         if (ObjectUtil.IsNotNull(_descriptors)) {
            _descriptors = null;
         }

         base.Dispose();
      }
   }
}
