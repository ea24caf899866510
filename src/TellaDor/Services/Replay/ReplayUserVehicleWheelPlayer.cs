/*
 * Replays the user vehicle's wheel transforms. Wheels come from WheelsDescriptor; the stream
 * supplies a count and then frame-indexed blocks of transforms. Play writes world position and
 * Euler rotation back to each wheel by index.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {	
	public class ReplayUserVehicleWheelPlayer : ReplayBasePlayer<ReplayMultipleTransformData> {
		List<Transform> axles = new List<Transform> ();
		[Inject]
		ISceneReplayService replayService;

		int length;

		#region ReplayBasePlayer implementation

		public override void InitPlayer () {
			foreach (Transform axle in  GetComponent<WheelsDescriptor> ().GetAllTransformWheels ()) {
				axles.Add (axle);
			}
		}

		public override void LoadDefaultData (BinaryReader reader) {
			// Reads the short count that ReplayUserVehicleWheelRecorder writes as its header. It
			// sizes every frame block.
			length = reader.ReadInt16 ();
		}

		public override void LoadData (BinaryReader reader, int lastIndex) {
			LoadDefaultData (reader);

			// Each frame is an int index followed by a transform block, repeated until the -1
			// sentinel. Without that sentinel, ReadInt32 would eventually throw at the end of the
			// stream.
			for (int frame = reader.ReadInt32 (); frame != -1; frame = reader.ReadInt32 ()) {
				ReplayMultipleTransformData data = new ReplayMultipleTransformData (length);
				data.Read (reader);
				RecordData.Add (frame, data);
			}

			RecordData.FinishTimeline (lastIndex);
		}

		public override void Play (int index) {
			ReplayMultipleTransformData currValue = RecordData.Get (index);
			// Loops up to the recorded length, not axles.Count, so the scene must have at least as
			// many wheels as were recorded.
			for (int i = 0; i < length; i++) {
				axles[i].position = currValue.Transforms[i].Position;
				axles[i].eulerAngles = currValue.Transforms[i].Rotation;
			}
		}

		protected override void DoDestroy () {
			axles.Clear ();
			axles = null;
		}
		#endregion
	}
}
