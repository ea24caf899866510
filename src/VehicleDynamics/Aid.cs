/*
 * Wraps one driver aid: delegates read and write its on flag, and a vehicle data bus index reports
 * when it is engaged.
 */
using System;
using VehiclePhysics;

namespace VehicleDynamics
{

	public class Aid
	{
		private readonly VehicleBase vehicle;
		private readonly Action<bool> setActive;
		private readonly Func<bool> getActive;
		private readonly int busEngaged;

		public bool Enabled { get; set; }

		public Aid(VehicleBase v, int busEngaged, Action<bool> set, Func<bool> get)
		{
			vehicle = v;
			this.busEngaged = busEngaged;
			setActive = set;
			getActive = get;
		}

		public bool IsEngaged { get { return vehicle.data.Get(Channel.Vehicle, busEngaged) != 0; } }

		public bool IsActive { get { return getActive(); } }

		public void SetActive(bool isActive){
			// When Enabled is false this always writes false, whatever isActive is.
			setActive(isActive && Enabled);
		}

		public bool Toggle(){
			// Toggle skips the Enabled gate that SetActive applies.
			setActive(!getActive());
			return IsActive;
		}
	}
}
