/*
 * Replays wheel loader linkage transforms. InitPlayer builds the transform list from
 * WheelLoaderDescriptor in the same order as ReplayWheelLoaderRecorder.Init. LoadData reads the
 * count and frame-indexed blocks until -1, and Play writes world position and Euler angles to each
 * transform by index. Because values are matched only by index, both lists must be built from the
 * same descriptor settings.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
	public class ReplayWheelLoaderPlayer : ReplayBasePlayer<ReplayMultipleTransformData> {
		List<Transform> _wheelLoaderComponents = new List<Transform> ();
		int _length;

		public override void InitPlayer()
		{
			WheelLoaderDescriptor descriptor = GetComponent<WheelLoaderDescriptor>();
			_wheelLoaderComponents.Add(descriptor.boomAxis);
			_wheelLoaderComponents.Add(descriptor.bucketAxis);
			// The steering axis is optional. When it is present, every later entry moves up one
			// index.
			if (descriptor.steeringAxis != null) {
				_wheelLoaderComponents.Add (descriptor.steeringAxis);
			}
			// The four bellcrank parts are included only for a positive bellcrankLength. With
			// steering and bellcrank the list has 13 entries (2+1+4+3+3); without either it has 8.
			if (descriptor.bellcrank.bellcrankLength > 0) {
				_wheelLoaderComponents.Add (descriptor.bellcrank.axis);
				_wheelLoaderComponents.Add (descriptor.bellcrank.front);
				_wheelLoaderComponents.Add (descriptor.bellcrank.bucketAxis);
				_wheelLoaderComponents.Add (descriptor.bellcrank.bucketLink);
			}
			_wheelLoaderComponents.Add (descriptor.boomCylinder.axis);
			_wheelLoaderComponents.Add (descriptor.boomCylinder.link);
			_wheelLoaderComponents.Add (descriptor.boomCylinder.piston);
			_wheelLoaderComponents.Add (descriptor.bucketCylinder.axis);
			_wheelLoaderComponents.Add (descriptor.bucketCylinder.piston);
			_wheelLoaderComponents.Add (descriptor.bucketCylinder.link);
		}

		public override void Play(int index)
		{
			ReplayMultipleTransformData currValue = RecordData.Get(index);
			// Loops up to the recorded count, so the list must be at least that long.
			for (int i = 0; i < _length; i++)
			{
				_wheelLoaderComponents[i].position = currValue.Transforms[i].Position;
                _wheelLoaderComponents[i].eulerAngles = currValue.Transforms[i].Rotation;
			}
		}

		public override void LoadDefaultData(BinaryReader reader)
		{
			// Until this runs, _length is 0, and Play updates no transform.
			_length = reader.ReadInt16();
		}

		public override void LoadData(BinaryReader reader, int lastIndex)
		{
			LoadDefaultData(reader);

			// Reads index-then-block pairs until the -1 sentinel, each block sized by _length.
			for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
			{
				ReplayMultipleTransformData data = new ReplayMultipleTransformData (_length);
				data.Read (reader);
				RecordData.Add (frame, data);
			}

			RecordData.FinishTimeline(lastIndex);
		}

		protected override void DoDestroy()
		{	
			_wheelLoaderComponents.Clear ();
			_wheelLoaderComponents = null;
		}
	}
}
