/*
 * Shared lift and tilt contract with input setters and getters, positions and local rotations; the
 * blade and ripper interfaces extend it.
 */
namespace VehicleDynamics {
	public interface IWheelLoaderWrapperBase {
		UnityEngine.Quaternion LiftLocalRotation { get; }
		UnityEngine.Quaternion TiltLocalRotation { get; }
		float LiftPosition { get; }
		float TiltPosition { get; }
		void SetLiftInput(float input);
		void SetTiltInput(float input);
		float LiftInput { get; }
		float TiltInput { get; }
	}
}
