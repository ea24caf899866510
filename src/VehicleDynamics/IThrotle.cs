/*
 * A single normalized throttle value that can be read and written.
 */
namespace VehicleDynamics {
	public interface IThrotle {
		float NormalizedThrotle { get; set; }
	}
}
