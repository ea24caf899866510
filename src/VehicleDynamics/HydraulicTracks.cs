/*
 * Scales and gates the left and right track inputs before passing them to the hydraulic tracked
 * controller. The speed rate is the product of all rate modifiers, each keyed by the identity of
 * its caller. The tracks are blocked while any blocker object is registered, and are zero whenever
 * the engine is off. SetVehicle must run first, because it creates both collections.
 */
using System.Collections.Generic;
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public class HydraulicTracks : IVehicleReliant, ITracks
    {
        public float LeftTrack { get; private set; }
        public float RightTrack { get; private set; }
        public bool IsBlocked { get; private set; }

        private VPHydraulicTrackedVehicleController trackVehicleController;
        private IEngine engine;
        private List<object> blockersList;
        private Dictionary<object, float> rateModifiersDict;
        private float _speedRate = 1;


        public void SetLeftTrackInput(float input)
        {
            // The rate is applied before gating, and the stored LeftTrack is the exact value sent
            // to the controller.
            input *= this._speedRate;
            LeftTrack = IsOn() && !IsBlocked ? input : 0;

            trackVehicleController.leftTrackInput = LeftTrack;
        }

        public void SetRightTrackInput(float input)
        {
            input *= this._speedRate;
            RightTrack = IsOn() && !IsBlocked ? input : 0;
            trackVehicleController.rightTrackInput = RightTrack;
        }

        public bool AreTracksMoving()
        {
            // The 0.5 threshold applies to the scaled value. For example, input 0.6 at rate 0.7
            // gives 0.42, which does not count as moving.
            if (Mathf.Abs(LeftTrack) > 0.5f || Mathf.Abs(RightTrack) > 0.5f)
            {
                return true;
            }
            return false;
        }

        public void SetVehicle(Vehicle vehicle)
        {
            this.blockersList = new List<object>();
            this.rateModifiersDict = new Dictionary<object, float>();
            this.trackVehicleController = (VPHydraulicTrackedVehicleController)vehicle.VehicleBase;
            this.engine = vehicle.GetInteriorComponent<IEngine>();
        }

        private bool IsOn()
        {
            return engine.IsWorking();
        }

        /// <summary>
        /// The tracks stay blocked while at least one blocker remains. Adding the same blocker
        /// twice or removing an absent one has no effect.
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
            else if (blockersList.Contains(blocker))
            {
                blockersList.Remove(blocker);
            }

            if (IsBlocked != (blockersList.Count > 0))
            {
                IsBlocked = blockersList.Count > 0;
            }
        }

        public void SetSpeedRate(object identity, float rate)
        {
            if (!rateModifiersDict.ContainsKey(identity))
            {
                rateModifiersDict.Add(identity, rate);
            }
            else
            {
                rateModifiersDict[identity] = rate;
            }

            // The product is rebuilt from every registered modifier; 0.7 and 0.9 from two sources
            // give 0.63. The new rate only affects the next SetLeftTrackInput or
            // SetRightTrackInput call.
            this._speedRate = 1;
            foreach (var mod in rateModifiersDict.Values)
            {
                this._speedRate *= mod;
            }
       
        }
    }
}
