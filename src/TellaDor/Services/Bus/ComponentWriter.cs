/*
 * Base for writers bound to one vehicle component. TClass is the concrete writer itself: it is
 * built through its parameterless constructor and then given the bus and component through Inject,
 * and subclasses read both in Write.
 */
using System.Collections.Generic;
using TellaDor.Vehicles;
using VehicleDynamics;

namespace TellaDor.Services.Bus {
	public abstract class ComponentWriter<TComponent, TClass> where TComponent : class where TClass : ComponentWriter<TComponent, TClass>, new() {
		protected TComponent component;
		protected IDataBusService bus;

		protected virtual void Inject(IDataBusService bus, TComponent component) {
			this.component = component;
			this.bus = bus;
		}

		public static TClass Create(IDataBusService bus, IVehicle vehicle) {
			TComponent component = vehicle.GetInteriorComponent<TComponent>();
			if (component == null) {
				return null;
			}
			TClass writer = new TClass();
			writer.Inject(bus, component);

			return writer;
		}

		/// <summary>
		/// Tries each vehicle's dynamics in enumeration order and returns the first writer built;
		/// it returns null when the sequence is empty or no vehicle has the component.
		/// </summary>
		public static TClass CreateWithFirstFound(IDataBusService bus, IEnumerable<IUserVehicle> userVehicles) {
			foreach (IUserVehicle vehicle in userVehicles) {
				TClass writer = ComponentWriter<TComponent, TClass>.Create(bus, vehicle.Dynamics);
				if (writer != null) {
					return writer;
				}
			}
			return null;
		}
	}
}
