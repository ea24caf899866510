/*
 * Adds boom and bucket positions to the shared lift and tilt contract.
 */
namespace VehicleDynamics {
	public interface IMachineryBlade: IWheelLoaderWrapperBase
	{
		float BoomPosition { get; }
		float BucketPosition { get; }
	}
}
