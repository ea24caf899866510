/*
 * Replays wheel rotation. Every front wheel gets the recorded local rotation, while each back
 * wheel takes only its X angle, with Y and Z set to zero.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
	public class ReplayTrafficVehicleWheelsPlayer : ReplayBasePlayer<ReplayRotationData>
	{
		private WheelsPivotDescriptor descriptor;

		public override void InitPlayer()
		{
			descriptor = GetComponent<WheelsPivotDescriptor>();
		}

		public override void LoadDefaultData(BinaryReader reader)
		{
		
		}

		public override void Play(int index)
		{
			ReplayRotationData data = RecordData.Get(index);
			foreach (Transform wheel in descriptor.FrontWheels)
			{
				wheel.localRotation = data.Rotation;
			}
			foreach (Transform wheel in descriptor.BackWheels)
			{
				wheel.localEulerAngles = new Vector3(data.Rotation.eulerAngles.x,0,0);
			}
		}
	}
}
