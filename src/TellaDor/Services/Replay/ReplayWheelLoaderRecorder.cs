/*
 * Records wheel loader linkage transforms. Init gathers them from WheelLoaderDescriptor, and
 * WriteDefaultData writes their count as a short. On each tick where any of them has moved, a
 * snapshot of all of them is written. Dispose clears the list before calling the base
 * implementation.
 */
using UnityEngine;
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
	public class ReplayWheelLoaderRecorder : ReplayBaseRecorder {
		ReplayMultipleTransformData _data;
		ReplayMultipleTransformData _lastCompared;
		List<Transform> _wheelLoaderComponents = new List<Transform> ();
		public override RecorderID ID { get { return RecorderID.WHEELLOADER_TRANSFORMS; } }

		public override bool ShouldAddRecorder () {
			return ObjectUtil.IsNotNull (GetComponent<WheelLoaderDescriptor> ());
		}

		public override void DefaultConfiguration () {
			base.DefaultConfiguration ();

			Rate = 6;
			MemoryReservationInKiloBytes = 500;
		}

		protected override void WriteDefaultData () {
			// ReplayWheelLoaderPlayer reads this count with ReadInt16 and uses it as the number of
			// transforms per frame.
			Writer.Write ((short)_wheelLoaderComponents.Count);
		}
			
		protected override void Init()
		{
			WheelLoaderDescriptor descriptor = GetComponent<WheelLoaderDescriptor>();
			_wheelLoaderComponents.Add(descriptor.boomAxis);
			_wheelLoaderComponents.Add(descriptor.bucketAxis);
			// The order and the optional entries here must match
			// ReplayWheelLoaderPlayer.InitPlayer, because playback matches transforms by index.
			if (descriptor.steeringAxis != null) {
				_wheelLoaderComponents.Add (descriptor.steeringAxis);
			}
			// The bellcrank parts are added only when bellcrankLength is positive, which shifts
			// the cylinder entries that follow.
			if (descriptor.bellcrank.bellcrankLength > 0) {
				_wheelLoaderComponents.Add (descriptor.bellcrank.axis);
				_wheelLoaderComponents.Add (descriptor.bellcrank.front);
				_wheelLoaderComponents.Add (descriptor.bellcrank.bucketAxis);
				_wheelLoaderComponents.Add (descriptor.bellcrank.bucketLink);
			}
			_wheelLoaderComponents.Add(descriptor.boomCylinder.axis);
			_wheelLoaderComponents.Add(descriptor.boomCylinder.link);
			_wheelLoaderComponents.Add(descriptor.boomCylinder.piston);
			_wheelLoaderComponents.Add(descriptor.bucketCylinder.axis);
			_wheelLoaderComponents.Add(descriptor.bucketCylinder.piston);
			_wheelLoaderComponents.Add(descriptor.bucketCylinder.link);

			_data = new ReplayMultipleTransformData (_wheelLoaderComponents);
			_lastCompared = new ReplayMultipleTransformData(_wheelLoaderComponents);
		}

		protected override void DoRecord()
		{
			// Each write builds a fresh snapshot from the live transforms.
			_data = new ReplayMultipleTransformData(_wheelLoaderComponents);
			_data.Write(Writer);
		}

		protected override bool HasToRecord()
		{
			// If even one transform has moved, the whole list is written.
			return ReplayUtils.AnyHasMoved(_wheelLoaderComponents);
		}

		protected override void Dispose()
		{
			// A second call finds the list null and goes straight to base.Dispose.
			if(_wheelLoaderComponents != null){
				_wheelLoaderComponents.Clear();
				_wheelLoaderComponents = null;
			}
						
			base.Dispose();
		}
	}
}
