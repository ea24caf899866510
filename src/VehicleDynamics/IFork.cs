/*
 * Describes a fork's lift (also in centimetres), tilt, side shift and forward shift, each with a
 * reading, a float input and a moving flag. It also has a tines-lights switch, access to the
 * visual and fork Transforms and a ForkPalletController, a model-transform setter, and an
 * OnOutOfFrustum event.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public interface IFork
	{
        float LiftInCm { get; }
        float Lift { get; }
		float Tilt { get; }
        float SideShift { get; }
        float ForwardShift { get; }

        bool IsLifting { get; }
		bool IsTitling { get; }
        bool IsSideShifting { get; }
        bool IsForwardShifting { get; }
        bool TinesLights { get; }

		bool IsMoving();
		Movement GetMovement();

		void SetLiftInput(float liftInput);
		void SetTiltInput(float tiltInput);
        void SetSideShifter(float sideShifterInput);
        void SetForwardShifter(float forwardShifterInput);
        void SetTinesPoint(bool tinesPointsInput);


        event System.Action OnOutOfFrustum;
        Transform GetVisual();
        Transform GetFork();
        ForkPalletController GetPalletController();
        void SetModelTransform(Vector3 pos, Quaternion rot, Transform t);
	}
}
