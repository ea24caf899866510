/*
 * Queues a gear change that is applied only once the clutch input reaches clucthAcceptInput.
 * PreselectGear and PreselectNeutral store a target. Each Update call then writes it to the manual
 * gear input, or accumulates time until timeOut discards it. Targets stay within maximumDifference
 * of the current gear and the forward gear count; reverse and first-from-reverse need
 * isPreselectedGearEnabled. Nothing runs until SetVehiclePhysics supplies a VPVehicleController.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    [System.Serializable]
    public class GearPreselector : IGearPreselector, IVehiclePhysicsReliant
    {
        private int preselectedGear;
        private bool hasPreselectedGear;

        public bool isBlocked;
        public bool isPreselectedGearEnabled;

        private VPVehicleController vehicle;
        private int forwardGearCount;

        /// <summary>
        /// A delta of magnitude 1 or 2 counts as a reverse or first-gear request.
        /// </summary>
        private readonly int midGearDelta = 1;
        private readonly int fullGearDelta = 2;

        private float elapsedTime;
        private int currentGear;
        private int deltaGear;

        /// <summary>
        /// Compared with the bus clutch value divided by 10000; for example, 9500 gives 0.95, which
        /// is accepted.
        /// </summary>
        [Range(0.5f, 0.95f)] public float clucthAcceptInput = 0.9f;
        [Range(0f, 120f)] public float timeOut = 10;
        [Range(1f, 6f)] public int maximumDifference = 4;

        public int PreselectedGear => preselectedGear;
        public bool HasPreselectedGear => hasPreselectedGear;

        #region API
        public void SetBlocked(bool b)
        {
            isBlocked = b;
        }

        public void SetPreselectedGearEnabled(bool isEnabled)
        {
            isPreselectedGearEnabled = isEnabled;
        }

        public void Update()
        {
            if (!IsReady()) return;

            if (hasPreselectedGear)
            {
                // While blocked, the gear is not written even with the clutch in, and the timeout
                // keeps running.
                if (HasAcceptedPreselectedGear() && !isBlocked)
                {
                    SetGear();
                }
                else
                {
                    UpdateTime();
                }
            }
        }

        private bool HasAcceptedPreselectedGear()
        {
            return GetClutch() >= clucthAcceptInput;
        }

        private void SetGear()
        {
            vehicle.data.bus[Channel.Input][InputData.ManualGear] = preselectedGear;
            ResetPreseletedGear();
        }

        private void UpdateTime()
        {
            // Adds Time.deltaTime per call, so a timeOut of 10 drops the target after 10 seconds
            // without acceptance.
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= timeOut)
            {
                ResetPreseletedGear();
            }
        }

        public void ResetPreseletedGear()
        {
            preselectedGear = 0;
            hasPreselectedGear = false;
            elapsedTime = 0;
        }

        public void PreselectNeutral()
        {
            // Requires a stopped vehicle with a brake applied; the queued 0 still waits for the
            // clutch like any other gear.
            if (CanPreselectNeutral())
            {
                currentGear = GetGear();
                deltaGear = 0;
                preselectedGear = 0;
                elapsedTime = 0;
                hasPreselectedGear = true;
            }
        }

        public void PreselectGear(int delta)
        {
            if (IsGearboxShifting()) return;

            currentGear = GetGear();

            // From neutral, a gear can be queued only when preselection is enabled.
            if (currentGear == 0 && !isPreselectedGearEnabled) return;

            deltaGear = delta;

            CalculateNewPreselectedGear();
            // The timeout restarts on each request, even if nothing was queued.
            elapsedTime = 0;
        }
        private void CalculateNewPreselectedGear()
        {
            if (CanPreselectReverseGear())
            {
                preselectedGear = -1;
                hasPreselectedGear = true;
                return;
            }

            if (CanPreselectFirstGearFromReverse())
            {
                preselectedGear = 1;
                hasPreselectedGear = true;
                return;
            }

            if (currentGear < 0 && !isPreselectedGearEnabled)
            {
                return;
            }

            // Requests add up from the queued target: current 3, queued 4 and delta +1 give 3 + 1
            // + 1 = 5.
            var deltaRespectCurrentGear = hasPreselectedGear ? preselectedGear - currentGear : 0;
            var newGear = currentGear + deltaGear + deltaRespectCurrentGear;
            // Non-positive results are ignored; reverse is reached only through
            // CanPreselectReverseGear.
            if (newGear <= 0) return;

            // For current 2, maximumDifference 4 and six forward gears, a request for 9 is limited
            // to 1..6, giving 6.
            var minimum = Mathf.Max(1, currentGear - maximumDifference);
            var maximum = Mathf.Min(forwardGearCount, currentGear + maximumDifference);

            preselectedGear = Mathf.Clamp(newGear, minimum, maximum);

            // A target equal to the current gear clears the queue instead.
            if (preselectedGear != currentGear)
            {
                hasPreselectedGear = true;
            }
            else
            {
                ResetPreseletedGear();
            }
        }

        private bool CanPreselectReverseGear()
        {
            // Reverse is allowed one or two steps down from first, or from neutral only when
            // stopped and braking; every case needs preselection enabled.
            bool isValidInput = (deltaGear == -fullGearDelta || deltaGear == -midGearDelta);
            bool isConditionFromNeutral = currentGear == 0 && isValidInput && IsAnyBrake() && IsStopped();

            return (currentGear == 1 && isValidInput || isConditionFromNeutral) && isPreselectedGearEnabled;
        }

        private bool CanPreselectFirstGearFromReverse()
        {
            bool isValidInput = (deltaGear == fullGearDelta || deltaGear == midGearDelta);

            return currentGear < 0 && isValidInput && isPreselectedGearEnabled;
        }

        private bool CanPreselectNeutral()
        {
            return IsStopped() && IsAnyBrake();
        }

        public int GetGear()
        {
            return vehicle.data.bus[Channel.Vehicle][VehicleData.GearboxGear];
        }

        public bool IsGearboxShifting()
        {
            return vehicle.data.bus[Channel.Vehicle][VehicleData.GearboxShifting] == 1;
        }

        private float GetClutch()
        {
            return vehicle.data.bus[Channel.Input][InputData.Clutch] / 10000f;
        }

        private bool IsAnyBrake()
        {
            bool isFootBrake = vehicle.data.bus[Channel.Input][InputData.Brake] > 1000;
            bool isHandBrake = vehicle.data.bus[Channel.Input][InputData.Handbrake] > 1000;

            return isFootBrake || isHandBrake;
        }

        private bool IsStopped()
        {
            return (Mathf.Abs(vehicle.data.bus[Channel.Vehicle][VehicleData.Speed])) < 1;
        }

        private bool IsReady()
        {
            return vehicle != null;
        }
        #endregion

        #region IVehiclePhysicsReliant
        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = (VPVehicleController)vehiclebase;
            // The cast throws unless the vehicle is a VPVehicleController.
            forwardGearCount = vehicle.gearbox.forwardGearRatios.Length;
        }
        #endregion
    }
}
