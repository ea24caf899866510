/*
 * Records rearview mirror switches as a queue of short action codes. Init subscribes to the right
 * and left switch events of the injected service, and Dispose unsubscribes from them. Each event
 * queues its action followed by a None marker. HasToRecord stays true while entries are pending,
 * and each DoRecord call writes exactly one entry, so every switch reaches the writer over two
 * record calls.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay {
   public class ReplayRearviewsRecorder : ReplayBaseRecorder {
      [Inject]
      IRearviewService rearviewService;

      /// <summary>
      /// Pending codes in arrival order. A burst of switches is written one entry per DoRecord call
      /// rather than dropped.
      /// </summary>
      private Queue<ReplayEnumData> statusToSave = new Queue<ReplayEnumData>();

      public override RecorderID ID {
         get { return RecorderID.USERVEHICLE_REARVIEWS; }
      }

      protected override void Init() {
         rearviewService.OnRightSwitched += OnRight;
         rearviewService.OnLeftSwitched += OnLeft;

         SaveStatus(ReplayRearviewsCommon.RearviewActions.None);
      }

      protected override void WriteDefaultData() {
         // There isn't default data
      }

      protected override void DoRecord() {
         statusToSave.Dequeue().Write(Writer);
      }

      protected override bool HasToRecord() {
         return statusToSave.Count > 0;
      }

      protected override void Dispose() {
         rearviewService.OnRightSwitched -= OnRight;
         rearviewService.OnLeftSwitched -= OnLeft;
      }

      public override bool ShouldAddRecorder() {
         return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
      }

      private void OnRight(bool on) {
         SaveStatus(on ? ReplayRearviewsCommon.RearviewActions.RightOn : ReplayRearviewsCommon.RearviewActions.RightOff);
      }

      private void OnLeft(bool on) {
         SaveStatus(on ? ReplayRearviewsCommon.RearviewActions.LeftOn : ReplayRearviewsCommon.RearviewActions.LeftOff);
      }

      /// <summary>
      /// Example: OnLeft(false) queues LeftOff then None (codes 3 and 4). The call in Init queues
      /// None twice.
      /// </summary>
      private void SaveStatus(ReplayRearviewsCommon.RearviewActions action) {
         statusToSave.Enqueue(new ReplayEnumData((short)action));
         statusToSave.Enqueue(new ReplayEnumData((short)ReplayRearviewsCommon.RearviewActions.None));
      }

      public override void DefaultConfiguration() {
         base.DefaultConfiguration();

         Rate = 15;
      }
   }
}
