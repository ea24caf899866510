/*
 * Replays vehicle skin changes. A skin ID is read per frame and applied through
 * VehicleMeshDescriptor only when it differs from the skin currently set.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
	public class ReplayVehicleSkinPlayer : ReplayBasePlayer<ReplayEnumData> {

		VehicleMeshDescriptor descriptor;

		#region implemented abstract members of ReplayBasePlayer

		public override void InitPlayer () {
			descriptor = GetComponent<VehicleMeshDescriptor> ();
		}

		public override void LoadDefaultData (BinaryReader reader) {}

		public override void Play (int index) {
			ReplayEnumData currValue = RecordData.Get (index);

			// A missing current skin counts as id 0, the same value the recorder writes when no
			// skin is set. Equal ids return early, so SetSkinById is not called every frame.
			if ((descriptor.CurrentSkin != null ? (short)descriptor.CurrentSkin.id : (short)0) == currValue.Value) {
				return;
			}

			descriptor.SetSkinById ((VehicleMeshDescriptor.Skin.Id) currValue.Value);
		}

		#endregion
	}
}
