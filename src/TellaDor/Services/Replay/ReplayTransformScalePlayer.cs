/*
 * Replays recorded local scale onto this transform, skipping any frame whose scale has a NaN
 * component.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
	public class ReplayTransformScalePlayer : ReplayBasePlayer<ReplayTransformScaleData>
	{
		public override void InitPlayer()
		{
		
		}

		public override void LoadDefaultData(BinaryReader reader)
		{
		}

		public override void Play(int index)
		{
			ReplayTransformScaleData data = RecordData.Get(index);
			if (!float.IsNaN(data.Scale.x) && !float.IsNaN(data.Scale.y) && !float.IsNaN(data.Scale.z))
			{
				transform.localScale = data.Scale;
			}
		}
	}
}
