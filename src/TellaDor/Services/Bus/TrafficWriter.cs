/*
 * Creates a traffic intensity writer only for exercises whose scenario enables traffic, then
 * publishes the traffic service's intensity at each Write.
 */
using System.Linq;
using TellaDor.Configuration;

namespace TellaDor.Services.Bus {
	public class TrafficWriter : IBusWriter {

		private IDataBusService _busService;
		private ITrafficService _trafficService;

		public TrafficWriter(IDataBusService busService, ITrafficService trafficService) {
			_busService = busService;
			_trafficService = trafficService;
		}

		public static TrafficWriter Create(IDataBusService busService, ITrafficService trafficService, IConfiguration configuration, IContextService contextService) {
			string scene = string.Empty;
			bool trafficCreation = false;

			if (contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scene)) {
				// First throws if no configured SCENARIO value equals the exercise's scenario
				// string, so an unknown scenario fails creation instead of returning null.
				ExerciseParamValue exerc = configuration.OriginalSimParametersDB.GetParamByID("SCENARIO").Values.First(x => x.Value.Equals(scene));

				if (exerc.IsNotNull() && exerc.HasTraffic.Equals("1")) {
					trafficCreation = true;
				}
			}

			// A missing scenario parameter, or a HasTraffic value other than "1", gives null.
			if (!trafficCreation) { return null; }

			return new TrafficWriter(busService, trafficService);
		}

		public void Write() {
			_busService.Write(DataBusKey.TrafficIntensity, _trafficService.TrafficIntensity);
		}

		public void Dispose() {
		}
	}
}
