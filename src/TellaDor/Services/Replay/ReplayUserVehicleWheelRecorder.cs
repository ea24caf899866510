/*
 * Records the user vehicle's wheel transforms. The wheel count is written once as a header, then a
 * full snapshot of every wheel is written whenever any wheel has moved.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
	public class ReplayUserVehicleWheelRecorder : ReplayBaseRecorder {
		List<Transform> axles = new List<Transform> ();
		ReplayMultipleTransformData data;

		public override RecorderID ID { get { return RecorderID.USERVEHICLE_WHEELS; } }

		#region implemented abstract members of ReplayBaseRecorder

		protected override void Init () {
			foreach (Transform axle in  GetComponent<WheelsDescriptor> ().GetAllTransformWheels ()) {
				axles.Add (axle);
			}
			data = new ReplayMultipleTransformData (axles);
		}

		protected override void WriteDefaultData () {
			// Cast to short to match ReadInt16 in ReplayUserVehicleWheelPlayer.LoadDefaultData.
			Writer.Write ((short) axles.Count);
		}

		protected override void DoRecord () {
			// Each write builds a fresh snapshot from the live transforms.
			data = new ReplayMultipleTransformData (axles);
			data.Write (Writer);
		}

		protected override bool HasToRecord () {
			return ReplayUtils.AnyHasMoved (axles);
		}

		public override bool ShouldAddRecorder () {
			// Unity's bool conversion of a component is false when GetComponent found nothing or
			// the object was destroyed.
			return (bool) GetComponent<WheelsDescriptor> ();
		}

		#endregion

		public override void DefaultConfiguration () {
			base.DefaultConfiguration ();

			Rate = 1;
			MemoryReservationInKiloBytes = 2500;
		}
	}
}
