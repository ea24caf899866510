/*
 * Records which optional child objects of a vehicle are active as a list of booleans. The list is
 * written on the first frame and again whenever any flag differs from the last written list.
 */
using System.Linq;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {	
	public class ReplayUserVehicleOptionalGoRecorder : ReplayBaseRecorder {

		OptionalGameObjectsDescriptor descriptor;
		ReplayMultipleBoolData data;
		ReplayMultipleBoolData currentData;

		public override RecorderID ID { get { return RecorderID.USERVEHICLE_OPTIONALGO; } }

		#region implemented abstract members of ReplayBaseRecorder

		protected override void Init () {
			descriptor = GetComponent<OptionalGameObjectsDescriptor> ();
			data = CurrentStatus ();
			currentData = CurrentStatus ();
		}

		protected override void WriteDefaultData () {
			// The header is the flag count as a short, so the per-frame lists have a known length.
			Writer.Write ((short) CurrentStatus ().Status.Count);
		}

		protected override void DoRecord () {
			// Reuses the snapshot HasToRecord just took, so the value written is the one compared.
			// data then becomes the baseline for the next comparison.
			data = currentData;
			data.Write (Writer);
		}

		protected override bool HasToRecord ()	{
			currentData = CurrentStatus ();
			// FirstFrame forces one write even when nothing changed, so playback has a starting
			// state.
			return !data.Equals(currentData) || FirstFrame;
		}

		public override bool ShouldAddRecorder (){
			return ObjectUtil.IsNotNull (GetComponent<OptionalGameObjectsDescriptor> ());
		}

		#endregion

		public override void DefaultConfiguration () {
			base.DefaultConfiguration ();

			Rate = 15;
			MemoryReservationInKiloBytes = 1;
		}

		ReplayMultipleBoolData CurrentStatus () {
			// activeInHierarchy is also false when any parent is inactive, so disabling a parent
			// records every child under it as off.
			return new ReplayMultipleBoolData(descriptor.optionalGameObjects.Select (go => go.activeInHierarchy).ToList ());
		}
	}
}
