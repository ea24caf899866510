/*
 * Records a vehicle's skin ID. It is written on the first frame, and again whenever a current skin
 * exists whose id differs from the last value written.
 */
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
	public class ReplayVehicleSkinRecorder : ReplayBaseRecorder {

		VehicleMeshDescriptor descriptor;
		ReplayEnumData data;

		public override RecorderID ID { get { return RecorderID.VEHICLE_SKIN; } }

		#region implemented abstract members of ReplayBaseRecorder

		protected override void Init () {
			descriptor = GetComponent<VehicleMeshDescriptor> ();
			data = new ReplayEnumData ();
		}

		protected override void WriteDefaultData () {}

		protected override void DoRecord () {
			// A null current skin is written as 0.
			data = new ReplayEnumData (ObjectUtil.IsNotNull(descriptor.CurrentSkin) ? (int)descriptor.CurrentSkin.id : 0);
			data.Write (Writer);
		}

		protected override bool HasToRecord () {
			// When no skin is set, nothing is written after the first frame, even if the last
			// value written was nonzero.
			return (ObjectUtil.IsNotNull(descriptor.CurrentSkin) && (short)descriptor.CurrentSkin.id != data.Value) || FirstFrame;
		}

		public override bool ShouldAddRecorder () {
			VehicleMeshDescriptor d = GetComponent<VehicleMeshDescriptor> ();
			// Added only when the vehicle has a VehicleMeshDescriptor with at least one skin.
			return ObjectUtil.IsNotNull (d) && d.skins.Count > 0;
		}

		#endregion

		public override void DefaultConfiguration () {
			base.DefaultConfiguration ();

			Rate = 15;
			MemoryReservationInKiloBytes = 1;
		}
	}
}
