/*
 * Records bus-stop actions as a queue of short enum codes. Init queues None, OnFill queues Fill
 * and OnRelease queues Release. Each recording pass writes and removes one queued code while any
 * remain.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay;
using static TellaDor.Services.Replay.ReplayTrafficBusStopsCommon;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
	public class ReplayTrafficBusStopsRecorder : ReplayBaseRecorder
	{
		public override RecorderID ID => RecorderID.TRAFFIC_BUSSTOPS;

		private Queue<ReplayEnumData> statusToSave = new Queue<ReplayEnumData>();

		protected override void Init()
		{
			SaveStatus(TrafficActions.None);
		}

		protected override void WriteDefaultData() { }

		protected override void DoRecord()
		{
			// Each call writes a single queued action; any others stay queued, which keeps
			// HasToRecord true for later calls.
			statusToSave.Dequeue().Write(Writer);
		}

		protected override bool HasToRecord()
		{
			return statusToSave.Count > 0;
		}

		protected override void Dispose() { }

		public override bool ShouldAddRecorder()
		{
			return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
		}

		private void OnFill()
		{
			SaveStatus(TrafficActions.Fill);
		}

		private void OnRelease()
		{
			SaveStatus(TrafficActions.Release);
		}

		private void SaveStatus(TrafficActions action)
		{
			statusToSave.Enqueue(new ReplayEnumData((short)action));
		}
	}
}
