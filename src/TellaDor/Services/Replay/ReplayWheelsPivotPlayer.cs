/*
 * Replays the wheel pivot Y setting. InitPlayer creates a WheelPivotCreator for the descriptor in
 * Replay mode. Play copies the recorded value into every pivot entry and calls SetSettings when
 * the value differs or on the first frame.
 */
using System.IO;
using UnityEngine;
using TellaDor.SimulatorModes;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
	public class ReplayWheelsPivotPlayer : ReplayBasePlayer<ReplayEnumData> {
		private WheelsPivotDescriptor _descriptor;
		private WheelPivotCreator _creator;
		private bool _firstFrame = true;

		public override void InitPlayer () {
			_descriptor = GetComponent<WheelsPivotDescriptor> ();
			_creator = DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>.Create (gameObject);
			_creator.InitializeCreator (Mode.Replay);
		}

		public override void Play (int index) {
			ReplayEnumData currValue = RecordData.Get (index);

			// After the first frame, Play skips when the first pivot already holds the recorded
			// value.
			if (!_firstFrame && _descriptor.TransformPivots [0].ObjectPositionY == currValue.Value) {
				return;
			}

			// With random positioning off on the first pivot, nothing is applied, but _firstFrame
			// is still cleared so later frames use the equality check.
			if (!_descriptor.TransformPivots [0].RandomPositionEnable) {
				_firstFrame = false;
				return;
			}
			
			foreach (VehicleTextureDescriptor.MyList auxList in this._descriptor.TransformPivots) {
				auxList.ObjectPositionY = currValue.Value;
			}

			// Called once after all entries are updated.
			_creator.SetSettings ();
			_firstFrame = false;
		}

		public override void LoadDefaultData (BinaryReader reader) {}
	}
}
