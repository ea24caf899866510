/*
 * Records the first wheel pivot's ObjectPositionY as a single value. HasToRecord returns
 * FirstFrame alone, so only the first frame writes.
 */
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
	public class ReplayWheelsPivotRecorder : ReplayBaseRecorder {
		WheelsPivotDescriptor descriptor;
		ReplayEnumData color;

		public override RecorderID ID { get { return RecorderID.WHEELS; } }

		protected override void WriteDefaultData () {}

		#region implemented abstract members of ReplayBaseRecorder

		protected override void Init () {
			descriptor = GetComponent<WheelsPivotDescriptor> ();
		}

		protected override void DoRecord () {
			// Only TransformPivots[0] is read; ReplayWheelsPivotPlayer copies the value into every
			// entry.
			color = new ReplayEnumData (descriptor.TransformPivots[0].ObjectPositionY);
			color.Write (Writer);
		}

		protected override bool HasToRecord () {
			return FirstFrame;
		}

		public override bool ShouldAddRecorder () {
			WheelsPivotDescriptor c = GetComponent<WheelsPivotDescriptor> ();
			// Added only when the descriptor exists and GosToInstiantate is not empty.
			return ObjectUtil.IsNotNull(c) && c.GosToInstiantate.Count > 0;
		}

		#endregion

		public override void DefaultConfiguration () {
			base.DefaultConfiguration ();

			Rate = 1;
			MemoryReservationInKiloBytes = 1;
		}
	}
}
