/*
 * Replays the positions and rotations of the bellow bones, which are the direct children of the
 * "root" transform. LoadData reads a short count, then frame-numbered multi-transform records of
 * that length until a -1 frame marker. Play applies entry i to the i-th child, so child order must
 * match the recorder's.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
	public class ReplayUserVehicleBellowPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
	{
		[Inject]
		private ISceneReplayService replayService;
		private List<Transform> bellows = new List<Transform>();

		private int length;
		private ReplayMultipleTransformData current;
		private ReplayMultipleTransformData next;
	
		public override void InitPlayer()
		{
			// Iterating a Transform visits its direct children in hierarchy order, the same order
			// the recorder uses.
			foreach (Transform trans in transform.FindChildByName("root"))
			{
				bellows.Add(trans);
			}
		}

		public override void LoadDefaultData(BinaryReader reader)
		{
			length = reader.ReadInt16();
		}

		public override void LoadData(BinaryReader reader, int lastIndex)
		{
			LoadDefaultData(reader);
			for (int frame=reader.ReadInt32();frame!=-1;frame=reader.ReadInt32())
			{
				ReplayMultipleTransformData data = new ReplayMultipleTransformData(length);
				data.Read(reader);
				RecordData.Add(frame,data);
			}
			RecordData.FinishTimeline(lastIndex);
		}

		protected override void DoDestroy()
		{
			bellows.Clear();
			bellows = null;
		}

		public override void Play(int index)
		{
			ReplayMultipleTransformData data = RecordData.Get(index);
			// The loop runs over the recorded count, so the scene needs at least that many
			// children under root.
			for (int i = 0; i < length; i++)
			{
				bellows[i].position = data.Transforms[i].Position;
				bellows[i].eulerAngles = data.Transforms[i].Rotation;
			}
		}
	}
}
