/*
 * Normalized steering value and an effectiveness factor, both readable and writable.
 */
namespace VehicleDynamics
{
	public interface ISteer
	{
		float NormalizedSteer { get; set; }
		float Effectiveness { get; set; }
	}
}
