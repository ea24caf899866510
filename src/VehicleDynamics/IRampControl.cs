/*
 * Moves a ramp with extend and retract commands and reports its state, position, motion flags,
 * local pose, collision and retraction failure.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IRampControl
    {
        void Extend();
        void Retract();

        RampControl.State MainState { get; }
        float Position { get; }

        bool IsFullyRetracted { get; }
        bool IsFullyExtended { get; }
        bool IsBlocked { get; }
        bool IsMoving { get; }
        bool IsRetracting { get; }
        bool IsExtending { get; }

        /// <summary>
        /// Block and Unblock take no owner argument, unlike the object-keyed blocking used by
        /// brakes and throttle; ForceUnblock is a separate call.
        /// </summary>
        void Block();
        void Unblock();
        void ForceUnblock();
        void ResetInputControl();

        Vector3 LocalPosition { get; }
        Quaternion LocalRotation { get; }

        bool IsColliding { get; }

        /// <summary>
        /// Pairs with OnRetractingFailed, so the failure can be read as a flag or handled as an
        /// event.
        /// </summary>
        bool IsRetractingFailed { get; }

        event System.Action OnRetractingFailed;
    }
}
