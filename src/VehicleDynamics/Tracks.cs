/*
 * Passes left and right track inputs to a tracked-vehicle controller after scaling them by a
 * combined speed rate. Inputs are zeroed while the engine is off or any blocker is registered.
 * SetVehicle must run first, since it creates the blocker list and the rate table. Blocks and rate
 * changes take effect on the next input call, not on inputs already sent.
 */
using System;
using System.Collections.Generic;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public class Tracks : IVehicleReliant, ITracks
    {
        private VPTrackedVehicleController trackVehicleController;
        private IEngine engine;

        public float LeftTrack { get; private set; }
        public float RightTrack { get; private set; }
        public bool IsBlocked { get; private set; }
        private List<System.Object> blockersList;
        private Dictionary<object, float> rateModifiersDict;
        private float _speedRate = 1f;

        public void SetLeftTrackInput(float input)
        {
            input *= this._speedRate;
            LeftTrack = IsOn() && !IsBlocked ? input : 0.0f;
            trackVehicleController.leftTrackInput = LeftTrack;
        }

        public void SetRightTrackInput(float input)
        {
            input *= this._speedRate;
            RightTrack = IsOn() && !IsBlocked ? input : 0;
            trackVehicleController.rightTrackInput = RightTrack;
        }

        /// <summary>
        /// Judges by the last commanded values, not by measured track motion; a magnitude above 0.5
        /// on either side counts as moving.
        /// </summary>
        public bool AreTracksMoving()
        {
            if (System.Math.Abs(LeftTrack) > 0.5f || System.Math.Abs(RightTrack) > 0.5f)
            {
                return true;
            }
            return false;
        }

        public void SetVehicle(Vehicle vehicle)
        {
            blockersList = new List<object>();
            this.rateModifiersDict = new Dictionary<object, float>();
            trackVehicleController = (VPTrackedVehicleController)vehicle.VehicleBase;
            engine = vehicle.GetInteriorComponent<IEngine>();
        }

        #region ITracks implementation
        bool IsOn()
        {
            return engine.IsWorking();
        }

        /// <summary>
        /// Blockers are a set keyed by object: adding one twice or removing an absent one changes
        /// nothing, and IsBlocked stays true while any remain.
        /// </summary>
        public void SetBlocked(object blocker, bool isBlocked)
        {
            if (isBlocked)
            {
                if (!blockersList.Contains(blocker))
                {
                    blockersList.Add(blocker);
                }

            }
            else
            {
                if (blockersList.Contains(blocker))
                {
                    blockersList.Remove(blocker);
                }
            }

            if (IsBlocked != (blockersList.Count > 0))
            {
                IsBlocked = blockersList.Count > 0;
            }
        }

        /// <summary>
        /// Each identity holds one rate, and the effective rate is the product of all of them.
        /// Rates 0.5 and 0.8 give 0.4, so an input of 1 is sent as 0.4. Entries are never removed,
        /// so setting a rate of 1 neutralises one.
        /// </summary>
        public void SetSpeedRate(object identity, float rate)
        {
            if (!this.rateModifiersDict.ContainsKey(identity))
            {
                this.rateModifiersDict.Add(identity, rate);
            }
            else
            {
                this.rateModifiersDict[identity] = rate;
            }

            this._speedRate = 1f;
            foreach (var rateValue in this.rateModifiersDict.Values)
            {
                this._speedRate *= rateValue;
            }
        }
        #endregion
    }
}
