/*
 * Replays a traffic vehicle's light states from recorded bool arrays. LoadData reads a short entry
 * count, then frame-numbered arrays of that length until a -1 frame marker. Play writes slots 0 to
 * 3 and slot 5 into the chassis renderer's property block, and uses slot 4 to toggle the dip-light
 * clone. The slot order must match the recorder's GetCurrentStatus.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
	public class ReplayTrafficVehicleLightsPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
	{
		private SMKTrafficVehicleGraphicsDescriptor descriptor;
		private Renderer _renderer;
		private MaterialPropertyBlock _materialPropertyBlock;

		private int length;

		public override void InitPlayer()
		{
			descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
			_renderer = descriptor.ChasisRenderer;
			// One block is reused for every property write. SetPropertyStatus refills it from the
			// renderer each time, so properties are not lost between calls.
			_materialPropertyBlock = new MaterialPropertyBlock();
		}

		protected override void DoDestroy()
		{
			_materialPropertyBlock.Clear();
			_materialPropertyBlock = null;
			base.DoDestroy();
		}

		public override void LoadDefaultData(BinaryReader reader)
		{
			length = reader.ReadInt16();
		}

		public override void LoadData(BinaryReader reader, int lastIndex)
		{
			LoadDefaultData(reader);
			for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
			{
				ReplayMultipleBoolData data = new ReplayMultipleBoolData(length);
				data.Read(reader);
				RecordData.Add(frame, data);
			}
			RecordData.FinishTimeline(lastIndex);
		}

		public override void Play(int index)
		{
			ReplayMultipleBoolData data = RecordData.Get(index);
			// Play reads slots 0 through 5, so every stored array needs at least six entries.
			ReplayTrafficVehicleLightsCommon.SetPropertyStatus(_renderer, _materialPropertyBlock, "_PositionDips", data.Status[0]);
			ReplayTrafficVehicleLightsCommon.SetPropertyStatus(_renderer, _materialPropertyBlock, "_Brakes",       data.Status[1]);
			ReplayTrafficVehicleLightsCommon.SetPropertyStatus(_renderer, _materialPropertyBlock, "_LBlinker",      data.Status[2]);
			ReplayTrafficVehicleLightsCommon.SetPropertyStatus(_renderer, _materialPropertyBlock, "_RBlinker",      data.Status[3]);
			// Slot 4 is not a shader property; it sets whether the dip-light clone object is
			// active.
			descriptor.DipLightClone.gameObject.SetActive(data.Status[4]);
			ReplayTrafficVehicleLightsCommon.SetPropertyStatus(_renderer, _materialPropertyBlock, "_Emergency",     data.Status[5]);
		}
	}
}
