/*
 * Switches a vehicle carrying a front loader arm and a rear excavator arm between front and back
 * seats. The factory builds one only when both arms exist; the constructor sorts the cargo anchor
 * switchers front to back and disables the back arm. Each seat change enables one arm, disables
 * the other, reconfigures and empties the cargo from the matching anchor and sets the motion
 * platform's pitch inversion.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class BackhoeLoader : IBackhoeLoader
	{
		public enum SeatPositionType
		{
			front,
			back
		}

		private SeatPositionType seatPosition;

		private IWheelLoader frontArm;

		private IExcavator backArm;

		private CargoAnchorSwitcher frontCargoAnchor;

		private CargoAnchorSwitcher backCargoAnchor;

		private CargoManager cargoManager;

		private Vehicle vehicle;

		private BaseForcefeedbackHardwareConnection _platform;

		public static BackhoeLoader CreateIfBackhoeLoader(Vehicle v)
		{
			IWheelLoader frontArm = v.GetInteriorComponent<IWheelLoader>();
			IExcavator backArm = v.GetInteriorComponent<IExcavator>();
			// Vehicles lacking either arm get null, so callers must check.
			if (frontArm != null && backArm != null)
			{
				return new BackhoeLoader(v, frontArm, backArm);
			}
			return null;
		}

		private BackhoeLoader(Vehicle v, IWheelLoader frontArm, IExcavator backArm)
		{
			vehicle = v;
			this.frontArm = frontArm;
			this.backArm = backArm;
			cargoManager = v.GetComponentInChildren<CargoManager>();
			FindCargoAndAnchors(v);
			// Matches the default front seat, for which SetSeatPosition does nothing until the
			// seat actually changes.
			backArm.Enabled = false;
			_platform = v.GetComponentInChildren<BaseForcefeedbackHardwareConnection>();
		}

		private void FindCargoAndAnchors(Vehicle v)
		{
			cargoManager = v.GetComponentInChildren<CargoManager>();
			CargoAnchorSwitcher[] componentsInChildren = v.GetComponentsInChildren<CargoAnchorSwitcher>();
			// Highest local z comes first, so index 0 is the most forward anchor; fewer than two
			// switchers makes the indexing throw.
			Array.Sort(componentsInChildren, SortCargoAnchorSwitcher);
			frontCargoAnchor = componentsInChildren[0];
			backCargoAnchor = componentsInChildren[1];
		}

		private int SortCargoAnchorSwitcher(CargoAnchorSwitcher a, CargoAnchorSwitcher b)
		{
			float z = vehicle.transform.InverseTransformPoint(a.transform.position).z;
			float z2 = vehicle.transform.InverseTransformPoint(b.transform.position).z;
			// Never returns 0, so equal z values may come out in either order.
			if (z > z2)
			{
				return -1;
			}
			return 1;
		}

		public SeatPositionType SeatPosition => seatPosition;

		public void SetSeatPosition(SeatPositionType position)
		{
			if (seatPosition != position)
			{
				switch (position)
				{
				case SeatPositionType.front:
					frontArm.ArmEnabled = true;
					backArm.Enabled = false;
					cargoManager.Reconfigure(frontCargoAnchor.settings);
					cargoManager.EmptySuddenly();
					_platform.InvertPitch = false;
					break;
				case SeatPositionType.back:
					frontArm.ArmEnabled = false;
					backArm.Enabled = true;
					cargoManager.Reconfigure(backCargoAnchor.settings);
					cargoManager.EmptySuddenly();
					_platform.InvertPitch = true;
					break;
				}
				seatPosition = position;
			}
		}

		private void SetFrontCargoAnchor()
		{
			SwitchCargoAnchor(frontCargoAnchor, backCargoAnchor);
		}

		private void SetBackCargoAnchor()
		{
			SwitchCargoAnchor(backCargoAnchor, frontCargoAnchor);
		}

		private void SwitchCargoAnchor(CargoAnchorSwitcher newAnchor, CargoAnchorSwitcher anchorToBeReleased)
		{
			anchorToBeReleased.Release(cargoManager);
			newAnchor.Anchor(cargoManager);
		}
	}
}
