/*
 * Tracks the door collections of the main vehicle and its trailers. The constructor sizes one flat
 * open/closed array over all collections and subscribes to their toggle and close-failure events,
 * which refresh the bus as they fire. Write polls the front, blocked and back doors, and Dispose
 * must run to detach the handlers.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Vehicles;
using VehicleDynamics;

namespace TellaDor.Services.Bus
{

	public class DoorsWriter : IBusWriter {

		private IDataBusService bus;
		private IDoorCollection doorsOfMainVehicle;
		private IDoorCollection[] doorsOfTrailers;
		private IDoorCollection[] allDoors;

		private bool[] doorsState;

		public static DoorsWriter Create(IDataBusService bus, IVehicleService vehicleService) {
			List<IDoorCollection> allTrailersDoorCollections = new List<IDoorCollection>();
			List<IDoorCollection> trailersDoorCollections = new List<IDoorCollection>();
			IDoorCollection doorsOfMainVehicle = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IDoorCollection>();
	
			if (doorsOfMainVehicle != null) {
				// The main vehicle's collection, when present, is added first, so its doors take
				// the lowest slots of the flat state array.
				allTrailersDoorCollections.Add(doorsOfMainVehicle);
			}
			foreach (IUserVehicle vehicle in vehicleService.Trailers) {
				IDoorCollection doorCollection = vehicle.Dynamics.GetInteriorComponent<IDoorCollection>();
				if (doorCollection != null) {
					allTrailersDoorCollections.Add(doorCollection);
					trailersDoorCollections.Add(doorCollection);
				}
			}
			// Returns null when neither the main vehicle nor any trailer has a door collection.
			if (allTrailersDoorCollections.Count > 0) {
				IDoorCollection[] doorsOfTrailers = trailersDoorCollections.ToArray();
				IDoorCollection[] allDoors = allTrailersDoorCollections.ToArray();
				trailersDoorCollections.Clear();
				allTrailersDoorCollections.Clear();
				trailersDoorCollections = null;
				allTrailersDoorCollections = null;

				return new DoorsWriter(bus, doorsOfMainVehicle, doorsOfTrailers, allDoors);
			}

			return null;
		}

		public DoorsWriter(IDataBusService bus, IDoorCollection doorsOfMainVehicle, IDoorCollection[] doorsOfTrailers, IDoorCollection[] allDoors) {
			this.bus = bus;
			this.doorsOfMainVehicle = doorsOfMainVehicle;
			this.doorsOfTrailers = doorsOfTrailers;
			this.allDoors = allDoors;
			// There is one slot per door across all collections; for example, a main vehicle with
			// 2 doors and a trailer with 3 gives 5 slots, with the trailer doors at 2 to 4.
			int sumDoors = allDoors.Sum(collection => collection.Count);
			doorsState = new bool[sumDoors];

			foreach (IDoorCollection doorCollection in allDoors) {
				doorCollection.OnDoorToggled += OnDoorToogle;
				doorCollection.OnCloseFailed += OnCloseFailed;
			}

			// Publishes an initial state at once, with index 0 and a closed door, so
			// IsTrailerDoorOpen starts false.
			OnDoorToogle(0, new Door(false));
		}

		private void OnCloseFailed(int index, Door door)
		{
			bus.Write(DataBusKey.DoorCloseFailed, true);
		}

		private void OnDoorToogle(int index, Door door) {
			UpdateDoorsState();
			// The failure flag is cleared only when no collection still reports a failed close, so
			// one failed door keeps it true.
			if (!IsDoorsCloseFailed())
			{ bus.Write(DataBusKey.DoorCloseFailed, false); }

			bus.Write(DataBusKey.Doors, doorsState);

			// Only notifications with index 0 update IsTrailerDoorOpen, using that door's IsOpen.
			if (index == 0) {
				bus.Write(DataBusKey.IsTrailerDoorOpen, door.IsOpen);
			}
		}

		private bool IsDoorsCloseFailed()
		{
			foreach (IDoorCollection doorCollection in allDoors) {
				if (doorCollection.DoorsCloseFailed.Any(x => x))
				{ return true; }
			}

			return false;
		}

		private void UpdateDoorsState() {
			int idx = 0;
			foreach (IDoorCollection doorCollection in allDoors) {
				foreach (bool isOpen in doorCollection.DoorsState) {
					doorsState[idx] = isOpen;
					idx++;
				}
			}
		}

		public void Write() {
			if (doorsOfMainVehicle != null) {
				bus.Write(DataBusKey.BusFrontDoor, doorsOfMainVehicle.IsMainDoorOpen());
				bus.Write(DataBusKey.BlockedDoor, doorsOfMainVehicle.IsMainDoorBlocked || doorsOfMainVehicle.IsSecondaryDoorBlocked);
			}
			WriteBackDoor();
		}

		private void WriteBackDoor() {
			// An open secondary door on a main vehicle with more than one door sets the back-door
			// key and skips the trailer scan.
			if (doorsOfMainVehicle != null && doorsOfMainVehicle.DoorsState.Count() > 1 && doorsOfMainVehicle.IsSecondaryDoorsOpen()) {
				bus.Write(DataBusKey.BusBackDoors, true);
				return;
			}
			bool isOpen = false;
			// Otherwise the key is true if any trailer door is open; break ends only the scan of
			// the current trailer.
			for (int i = 0; i < doorsOfTrailers.Length; i++) {
				var doorCollection = doorsOfTrailers[i];
				for (int j = 0; j < doorCollection.DoorsState.Length; j++) {
					if (doorCollection.DoorsState[j]) {
						isOpen = true;
						break;
					}
				}
			}
			bus.Write(DataBusKey.BusBackDoors, isOpen);

		}

		public void Dispose() {
			foreach (IDoorCollection doorCollection in allDoors) {
				doorCollection.OnDoorToggled -= OnDoorToogle;
				doorCollection.OnCloseFailed -= OnCloseFailed;
			}
			doorsOfTrailers = null;
			allDoors = null;
		}

	}
}
