/*
 * Turns brake and handbrake ratios into values in a VehicleBase data table, and lets any number of
 * owners hold the main brake fully applied. SetVehiclePhysics must run first, because it stores
 * the vehicle and creates the lock set; calling it again drops every lock.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDynamics
{
    public class VehicleBrakes : IVehicleBrakes, IVehiclePhysicsReliant
    {
        private VehiclePhysics.VehicleBase vehicle;
        /// <summary>
        /// The owners currently holding a block; because it is a set, blocking twice with the same
        /// owner needs only one Unblock.
        /// </summary>
        private HashSet<object> lockList;

        private int retarderLevel;

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
            lockList = new HashSet<object>();
        }

        public void SetRetarderLevel(int value)
        {
            retarderLevel = value;
        }
        public void SetNextRetarderLevel() => retarderLevel++;
        public void SetPreviousRetarderLevel() => retarderLevel--;

        public bool IsBlocked => lockList.Count > 0;

        public void SetBrakesInput(float ratio)
        {
            // While any owner holds a block, the driver's input is replaced by full braking.
            ratio = IsBlocked ? 1f : ratio;

            SetBrakes(ratio);
        }
        public void SetHandbrakeInput(float ratio)
        {
            SetHandbrake(ratio);
        
            NormalizedHandBrakeTorque = ratio;
            HandBrakeEngaged = ratio > 0;
        }

        public float FrontBrake { get; private set; }
        public float RearBrake { get; private set; }

        public void SetFrontBrakeInput(float ratio)
        {
            // Front input drives the main brake slot and rear input drives the handbrake slot;
            // each ratio is also kept for reading.
            FrontBrake = ratio;
            SetBrakesInput(ratio);
        }
        public void SetRearBrakeInput(float ratio)
        {
            RearBrake = ratio;
            SetHandbrakeInput(ratio);
        }

        public void Block(object obj)
        {
            lockList.Add(obj);
            // Full braking is written immediately instead of waiting for the next SetBrakesInput.
            SetBrakes(1f);
        }
        public void Unblock(object obj)
        {
            // The slot is not rewritten here; it stays at full braking until the next
            // SetBrakesInput writes the driver's ratio.
            lockList.Remove(obj);
        }
        public void ForceUnblock()
        {
            lockList.Clear();
        }
        public int RetarderLevel() { return retarderLevel; }
        public int RetarderTorque() { return vehicle.data.Get(1, 15); }

        // IVehicleBrakes
        public float NormalizedBrakeTorque { get; set; }
        public float Effectiveness { get; set; }
        public float NormalizedHandBrakeTorque { get; set; }
        public bool HandBrakeEngaged { get; set; }

        // INTERNAL
        private void SetBrakes(float ratio)
        {
            int abs = Utils.Float2ODBII(ratio, 10000);
            vehicle.data.Set(0, 2, abs);
        }
        private void SetHandbrake(float ratio)
        {
            int abs = Utils.Float2ODBII(ratio, 10000);
            vehicle.data.Set(0, 3, abs);
        }
    }
}
