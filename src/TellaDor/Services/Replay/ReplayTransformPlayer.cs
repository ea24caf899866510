/*
 * Replays a recorded world position and Euler rotation onto this transform for the requested
 * frame.
 */
using Zenject;
using System.IO;
using TellaDor.Configuration;
using TellaDor;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
	public class ReplayTransformPlayer : ReplayBasePlayer<ReplayTransformData>
	{
		[Inject] ISceneReplayService replayService;
		public override void InitPlayer()
		{

		}

		public override void LoadDefaultData(BinaryReader reader)
		{
		}

		public override void Play(int index)
		{
			ReplayTransformData data = RecordData.Get(index);
			// Any vector with a NaN component is skipped, which leaves the transform's current
			// value in place.
			if (!float.IsNaN(data.Position.x) && !float.IsNaN(data.Position.y) && !float.IsNaN(data.Position.z))
			{
				transform.position = data.Position;
			}
			if (!float.IsNaN(data.Rotation.x) && !float.IsNaN(data.Rotation.y) && !float.IsNaN(data.Rotation.z))
			{
				transform.eulerAngles = data.Rotation;
			}
		}
	}
}
