using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The Normalized...SpeedCmd members are writable commands, while the Value and IsActive
    /// members only report back.
    /// </summary>
    public interface ILifter
    {
        float NormalizedLifterSpeedCmd { get; set; }
        float NormalizedTiltSpeedCmd { get; set; }
        float NormalizedSideSpeedCmd { get; set; }
        float NormalizedLiftValue { get; }
        float NormalizedShiftSpeedCmd { get; set; }
        float NormalizedOpenForkSpeedCmd { get; set; }
        float NormalizedLiftSpeed { get; }

        /// <summary>
        /// Raw positions, read alongside the normalized commands above.
        /// </summary>
        float LiftValue { get; }
        float TiltValue { get; }
        float SideShiftValue { get; }
        float ForwardShiftValue { get; }
        float MassLoaded { get; }
        /// <summary>
        /// Settable, so other code can change how effective the hydraulics are at run time.
        /// </summary>
        float HydraulicEffectiveness { get; set; }

        // Public movement properties. Useful for lighting triggers.
        bool IsMoving { get; } // Any forklift movement.
		bool IsLifting { get; } // Set of lifter following pitch angle.
        bool IsTouchingGround { get; } // Detects if the forks are touching the ground with the lowest point.
		bool IsLiftActive { get; } // Mast / fork vertical movement.
        bool IsSideActive {get; } // Mast / fork lateral movement.
        bool IsTiltActive { get; } // Mast / fork tilt movement.
        bool IsShiftActive { get; } // Forward shift movement.

        /// <summary>
        /// Takes an index rather than a distance; the valid range is set by the implementation.
        /// </summary>
        void SetForkSeparation(int _index);
        void SetSideLocked(bool b);
        /// <summary>
        /// A single flag that locks or releases every lifter movement at once.
        /// </summary>
        void LockAnyMovement(bool islocked);
    }
}
