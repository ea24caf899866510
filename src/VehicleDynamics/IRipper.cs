/*
 * Adds a settable input-block flag to the shared lift and tilt contract.
 */
namespace VehicleDynamics {
	public interface IRipper: IWheelLoaderWrapperBase
	{
		bool InputsBlocked { get; set; }
	}
}
