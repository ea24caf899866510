/*
 * Copies the inching pedal value to its bus key on every Write.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus {
	public class InchingPedalWriter : ComponentWriter<IInchingPedal, InchingPedalWriter>, IBusWriter {

		public void Write() {
			bus.Write(DataBusKey.InchingPedal, component.InchingPedalValue);
		}

		public void Dispose()
		{}
	}
}
