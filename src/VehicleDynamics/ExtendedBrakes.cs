/*
 * Writes brake values into a VehicleBase data table during Update instead of through the
 * IVehicleBrakes input methods, which throw NotSupportedException here, as do the blocking and
 * retarder members. Callers set BrakeLevel, AdditionalBrakeTorque and HandBrakeEngaged, and Update
 * pushes them to the table. SetVehiclePhysics must run first, because Update uses the stored
 * vehicle.
 */
using System;
using UnityEngine;

namespace VehicleDynamics
{
    public class ExtendedBrakes : IExtendedBrakes, IVehicleBrakes, IVehiclePhysicsReliant
    {
        /// <summary>
        /// The driver's brake amount; Update adds AdditionalBrakeTorque to it and clamps the sum to
        /// 0..1.
        /// </summary>
        public float BrakeLevel { get; set; }
        private float _normalizedBrakeTorque;
        private float _effectiveness;
        private bool _isBlocked;

        private float _normalizedHandBrakeTorque;
        public float NormalizedHandBrakeTorque
        {
            get => _normalizedHandBrakeTorque;
            set
            {
                _normalizedHandBrakeTorque = value;
            }
        }

        public bool HandBrakeEngaged { get; set; }

        public float AdditionalBrakeTorque { get; set; }

        private float _frontBrake;
        private float _rearBrake;

        private VehiclePhysics.VehicleBase vehicle;

        public void Update()
        {
            // Example: BrakeLevel 0.8 plus AdditionalBrakeTorque 0.5 clamps to 1 before scaling
            // against 10000; a negative sum clamps to 0.
            int frontAbs = Utils.Float2ODBII(Mathf.Clamp01(BrakeLevel + AdditionalBrakeTorque), 10000);
            vehicle.data.Set(0, 2, frontAbs);

            // The handbrake slot is all or nothing: 10000 while engaged and 0 otherwise, whatever
            // NormalizedHandBrakeTorque holds.
            int rearAbs = (HandBrakeEngaged ? 10000 : 0);
            vehicle.data.Set(0, 3, rearAbs);
        }

        public int RetarderTorque()
        {
            throw new NotSupportedException();
        }

        #region IBrakes
        public float NormalizedBrakeTorque
        {
            get => _normalizedBrakeTorque;
            set => _normalizedBrakeTorque = value;
        }
        public float Effectiveness
        {
            get => _effectiveness;
            set => _effectiveness = value;
        }

        #region IVehicleBrakes
        public void SetBrakesInput(float ratio)
        {
            throw new NotSupportedException();
        }
        public void SetHandbrakeInput(float ratio)
        {
            throw new NotSupportedException();
        }
        public void SetFrontBrakeInput(float ratio)
        {
            throw new NotSupportedException();
        }
        public void SetRearBrakeInput(float ratio)
        {
            throw new NotSupportedException();
        }
        public void SetRetarderLevel(int value)
        {
            throw new NotSupportedException();
        }
        public void SetNextRetarderLevel()
        {
            throw new NotSupportedException();
        }
        public void SetPreviousRetarderLevel()
        {
            throw new NotSupportedException();
        }
        public float FrontBrake => _frontBrake;
        public float RearBrake => _rearBrake;
        public bool IsBlocked => _isBlocked;
        public void Block(object obj)
        {
            throw new NotSupportedException();
        }
        public void Unblock(object obj)
        {
            throw new NotSupportedException();
        }
        public void ForceUnblock()
        {
            throw new NotSupportedException();
        }
        public int RetarderLevel()
        {
            throw new NotSupportedException();
        }
        #endregion
        #endregion

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
        }
    }
}
