/*
 * Writes the throttle to Input slot 1 of the physics vehicle's data bus, scaled by 10000, unless
 * one or more owners have blocked it. SetVehiclePhysics must run first, and it also starts an
 * empty block list.
 */
using System.Collections.Generic;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class VehicleThrotle : IVehicleThrotle, IVehiclePhysicsReliant
    {
        private const float _blockValue = 0f;
        private const int _throttleInputIndex = 1;
        private VehicleBase _vehicle;
        /// <summary>
        /// A set, so blocking twice with the same object counts once, and a single Unblock releases
        /// it.
        /// </summary>
        private HashSet<object> _lockList;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            _vehicle = vehiclebase;
            _lockList = new HashSet<object>();
        }

        public void SetThrotleInput(float ratio)
        {
            ratio = IsBlocked ? _blockValue : ratio;
            SetThrotle(ratio);
        }
        
        public float NormalizedThrotle { get; set; }

        public bool IsBlocked => _lockList.Count > 0;

        public void Block(object obj)
        {
            _lockList.Add(obj);
            // Zeroes the throttle at once; Unblock does not restore it, but the next
            // SetThrotleInput does.
            SetThrotle(0f);
        }

        public void Unblock(object obj)
        {
            _lockList.Remove(obj);
        }

        public void ForceUnblock()
        {
            _lockList.Clear();
        }

        private void SetThrotle(float ratio)
        {
            int value = Utils.Float2ODBII(ratio, 10000f);
            _vehicle.data.Set(Channel.Input, _throttleInputIndex, value);
        }

        public int GetThrotle()
        {
            return _vehicle.data.Get(Channel.Input, _throttleInputIndex);
        }
    }
}
