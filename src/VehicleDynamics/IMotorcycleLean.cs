/*
 * Lean from the seat sensors and the inclinometer, a lean input and a maximum speed, plus a steer
 * input that can only be written.
 */
using UnityEngine;

namespace VehicleDynamics {
    public interface IMotorcycleLean {
        float LeanBasedOnSeatSensors {get; set;}
        float LeanBasedOnInclinometer {get; set;}
        float LeanInput {get; set;}
        float MaxSpeed {get; set;}
        float SteerInput {set;}
    }
}
