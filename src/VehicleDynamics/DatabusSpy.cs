using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	/// <summary>
	/// Monitorea información de un channel y un id en particular.
	/// </summary>
	public class DatabusSpy : VehicleBehaviour
	{
		/// <summary>
		/// In Read mode write shows -1, and in Write mode read shows -1, so the unused field is
		/// easy to see.
		/// </summary>
		public enum Mode
		{
			Read,
			Write
		}

		[Range(0, 2)]
		public int channel;
		public int id;
		public int write;
		public int read;
		public Mode mode;

		public override void UpdateVehicle()
		{
			if (mode == Mode.Read)
			{
				read = vehicle.data.Get(channel, id);
				write = -1;
			}
			else
			{
				// Runs on every vehicle update, so the value is applied again each step while in
				// Write mode.
				vehicle.data.Set(channel, id, write);
				read = -1;
			}
		}
	}
}
