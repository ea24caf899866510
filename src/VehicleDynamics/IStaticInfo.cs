/*
 * Vehicle limits for acceleration and speed infractions and for maximum speed, plus settable
 * self-alignment torque and acceleration factors.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace VehicleDynamics {
	public interface IStaticInfo: IComponent{
        /// <summary>
        /// The acceleration threshold is a Vector3 with one value per axis, while the speed
        /// infraction limit is an integer.
        /// </summary>
        Vector3 MaxAccelerationInfractionThreshold { get;}

        float MaxSpeed { get;}

        int MaxSpeedInfractionLimit { get;}

        float SelfAlignmentTorqueFactor { get; set; }

        [HutongGames.PlayMaker.Tooltip("Factor to multiply the accelerations sent to the motion system")]
        float AccelerationMSFactor { get; set; }
    }
}
