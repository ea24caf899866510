using UnityEngine;
using VehicleDynamics.Components;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// Strict comes first, so it is value 0.
    /// </summary>
    public enum SleepCriteria
    {
        Strict,
        Relaxed
    }

    /// <summary>
    /// Default and Left are both 0, so they compare equal and ToString may return either name.
    /// </summary>
    public enum WheelPosition
    {
        Default = 0,
        Left = 0,
        Right = 99
    }

    public interface IWheels: IComponent
    {
        /// <summary>
        /// Until the implementation refactors, do not ask for it, the solution is in the controller for avoiding the spaghetti
        /// factor in each vehicle
        /// </summary>
        /// <returns></returns>
        float GetWheelSleepVelocity();


        /// <summary>
        /// Vehicle dynamics component for quering dynamic parameters. Later it will replace partially the VehiclePhysics.WheelState
        /// for better handling most of the data is already computed in the vehicle-physics implementation but it is defined
        /// like an array, which for simulation design is a failure, since the vehicle doesn't have array, it has wheels
        /// some of them maybe will provide tire pressure indicator, track temperature. With this implementation it can be done
        /// using polymorphism
        /// </summary>
        /// <returns></returns>
        IWheelState[] WheelStates();


        SleepCriteria GetSleepCriteria();

        /// <summary>
        /// Use to calculate the wheel index given an axle index and the position of the wheel in the given axle
        /// </summary>
        /// <param name="axle"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        int GetWheelIndex(int axle, WheelPosition position = WheelPosition.Default);

        /// <summary>
        /// Change the adherence property for this wheel. Use it to simulate rain, snow, etc.
        /// VehiclePhysics.TireFriction easy uses three levels to define a [0,1] multiplier for traction change [road, wet, ice]
        /// </summary>
        /// <param name="index"></param>
        /// <param name="adherence"></param>
        void SetAdherence(int index, VehiclePhysics.TireFriction adherence);
        /// <summary>
        /// Reads back the adherence set per wheel index.
        /// </summary>
        VehiclePhysics.TireFriction GetAdherence(int index);
        void ApplyBrakeTorqueToAllWheels(float torque);
        /// <summary>
        /// Counts axes; used with GetWheelIndex.
        /// </summary>
        int GetNumAxis();
    }
}
