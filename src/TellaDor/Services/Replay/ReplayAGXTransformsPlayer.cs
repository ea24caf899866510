/*
 * Replays the recorded world positions and Euler rotations of the transforms listed by an
 * AGXMultipleTransformsDescriptor. InitPlayer gathers the transforms, LoadData reads the per-frame
 * count and then the frames, and Play writes one frame back onto the list by position.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using Transform = UnityEngine.Transform;

namespace TellaDor.Services.Replay
{
	public class ReplayAGXTransformsPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
	{
		private List<Transform> _palletLoads = new List<Transform>();

		/// <summary>
		/// Number of transforms per frame, read from the stream's default data. Play touches only
		/// this many entries, so it must not exceed the _palletLoads count.
		/// </summary>
		private int _length;

		public override void InitPlayer()
		{
			var config = GetComponent<AGXMultipleTransformsDescriptor>();

			for (var i = 0; i < config.Transforms.Count; i++)
			{
				_palletLoads.Add(config.Transforms[i]);
			}
		}

		public override void Play(int index)
		{
			var data = RecordData.Get(index);
			for (var i = 0; i < _length; i++)
			{
				_palletLoads[i].position = data.Transforms[i].Position;
				_palletLoads[i].eulerAngles = data.Transforms[i].Rotation;
			}
		}

		public override void LoadDefaultData(BinaryReader reader)
		{
			_length = reader.ReadInt16();
		}

		protected override void DoDestroy()
		{
			base.DoDestroy();
			_palletLoads.Clear();
			_palletLoads = null;
		}

		public override void LoadData(BinaryReader reader, int lastIndex)
		{
			LoadDefaultData(reader);
			for (var index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
			{
				var transformData = new ReplayMultipleTransformData(_length);
				transformData.Read(reader);
				RecordData.Add(index, transformData);
			}
			RecordData.FinishTimeline(lastIndex);
		}
	}
}
