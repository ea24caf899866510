/*
 * Sets the tracked vehicle's fast-idle RPM, plus matching excavator and track speed rates, from
 * the power mode, the breakdown flag and automatic idling. OnModeChanged applies the state. Idling
 * wins over breakdown, and breakdown over the no-power-modes case; only then is the per-mode table
 * used. UpdateIdlingMode and UpdateHydraulicsRpmFeedback are polled. The first tracks how long the
 * hydraulics have been unloaded; the second nudges fast idle up or down with the hydraulic load
 * read from the EnergyProvider. Both SetVehiclePhysics and SetVehicle must run before any mode
 * change.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public class HydraulicRPMControl : IHydraulicRPMControl, IVehiclePhysicsReliant, IVehicleReliant, IInternalObjectReliant
    {
        private bool breakdown, hasPowerModes, accelerationLock;
        private float timeToIdling, acceleratorLockValue = 1;

        public bool IsIdling { get; private set; }

        public bool IsIdleModeActive { get; private set; }

        public enum Mode { ECO, POWER, HIGH_POWER }

        public Mode PowerMode
        {
            get
            {
                return currentMode;
            }
        }

        /// <summary>
        /// The mode starts as POWER, but no rates are applied until OnModeChanged first runs.
        /// </summary>
        private Mode currentMode = Mode.POWER;

        private VPHydraulicTrackedVehicleController VPvehicle;
        private IExcavator excavator;
        private ITracks tracks;
        private EnergyProvider energyProvider;

        public HydraulicRPMControl(ExcavatorSettings _settings)
        {
            hasPowerModes = _settings.hasPowerModes;
        }

        public void SetMode(Mode newMode)
        {
            // Requests are ignored while the engine is off. The request is first mapped by
            // GetInternalMode. For example, asking for HIGH_POWER while already in POWER with the
            // tracks moving maps to POWER, so nothing changes.
            if (Utils.IsEngineWorking(VPvehicle) && currentMode != GetInternalMode(newMode))
            {
                currentMode = GetInternalMode(newMode);
                OnModeChanged();
            }
        }

        public void SetAccelerator(float value)
        {
            if (accelerationLock)
            {
                // While locked, the caller's value is replaced by the stored lock value.
                value = acceleratorLockValue;
            }
            // The throttle is stored as an integer on the input channel with a scale of 10000, and
            // GetAccelerator divides by the same 10000 to read it back.
            VPvehicle.data.Set(Channel.Input, InputData.Throttle, Utils.Float2ODBII(value, 10000f));

        }

        public float GetAccelerator()
        {
            return (VPvehicle.data.Get(Channel.Input, InputData.Throttle) / 10000f);
        }


        public void SetBreakdownBehaviour(bool enable)
        {
            breakdown = enable;
            // The breakdown state takes effect immediately, not on the next poll.
            OnModeChanged();
        }

        /// <summary>
        /// Locking does not touch the current throttle; the value is applied on the next
        /// SetAccelerator call.
        /// </summary>
        public void LockAcceleratorToValue(bool isLocked, float value)
        {
            accelerationLock = isLocked;
            acceleratorLockValue = value;
        }

        public void UpdateIdlingMode(bool IdleMode)
        {

            if (IsIdleModeActive != IdleMode)
            {
                IsIdleModeActive = IdleMode;
            }

            // The idle timer only runs while idle mode is requested and the hydraulics are
            // unloaded. Any load, or idle mode being turned off, resets it and leaves idling.
            if (!AreHydraulicsWorking() & IdleMode)
            {
                timeToIdling += Time.unscaledDeltaTime;
            }
            else
            {
                timeToIdling = 0;
                if (IsIdling)
                {
                    IsIdling = false;
                    OnModeChanged();
                }
            }

            // Idling starts once the timer passes 3 seconds of unscaled time. At 60 frames per
            // second that takes about 181 calls.
            if (timeToIdling > 3f && !IsIdling)
            {
                IsIdling = true;
                OnModeChanged();
            }
        }
        public void UpdateHydraulicsRpmFeedback()
        {
            // The feedback acts only in HIGH_POWER, or on machines without power modes, and never
            // during breakdown.
            if (breakdown || (hasPowerModes && this.currentMode != Mode.HIGH_POWER))
            {
                return;
            }

            if (this.AreHydraulicsWorking())
            {
                // Under load, fast idle drops to 1800. When unloaded and not idling it goes back
                // to 1900 or 1950. While idling nothing is written here, so the 1400 set by
                // OnModeChanged is kept.
                VPvehicle.fastIdleRpm = 1800f;
            }
            else if (!IsIdling)
            {
                if (!hasPowerModes)
                {
                    VPvehicle.fastIdleRpm = 1900f;
                }
                else
                {
               
                    VPvehicle.fastIdleRpm = 1950f;
                }
            }
        }

        private bool AreHydraulicsWorking()
        {
            // The hydraulics count as loaded above 1% of maximum energy. For example, 5 delivered
            // out of 1000 gives 0.005, which is not loaded.
            return (energyProvider.sensorDeliveredEnergy / energyProvider.maxEnergy) > 0.01f;
        }


        private void OnModeChanged()
        {
            // The idle and breakdown cases return before the mode table, so the speed rates sent
            // for the last mode stay in effect.
            if (this.IsIdling)
            {
                VPvehicle.fastIdleRpm = 1400f;
                return;
            }

            if(breakdown)
            {
                VPvehicle.fastIdleRpm = 1600f;
   
                return;
            }

            
            if (!hasPowerModes)
            {
                VPvehicle.fastIdleRpm = 1900f;
              
                return;
            }

            switch (this.currentMode)
            {
                // The excavator and the tracks get the same rate under this object's identity.
                // Each mode change replaces this source's previous rate rather than stacking on
                // it; HydraulicTracks, for instance, keys its modifiers by identity.
                case Mode.ECO:
                    VPvehicle.fastIdleRpm = 1600f;
                    excavator.SetOverallSpeedRate(this, 0.7f);
                    tracks.SetSpeedRate(this, 0.7f);
                    break;
                case Mode.POWER:
                    VPvehicle.fastIdleRpm = 1800f;
                    excavator.SetOverallSpeedRate(this, 0.9f);
                    tracks.SetSpeedRate(this, 0.9f);
                    break;
                case Mode.HIGH_POWER:
                    VPvehicle.fastIdleRpm = 1950f;
                    excavator.SetOverallSpeedRate(this, 1f);
                    tracks.SetSpeedRate(this, 1f);
                    break;
            }
        }
        private Mode GetInternalMode(Mode modeFromInput)
        {
            // HIGH_POWER is only granted while the tracks are not moving, as judged by
            // ITracks.AreTracksMoving.
            if (modeFromInput == Mode.HIGH_POWER && tracks.AreTracksMoving())
            {
                return Mode.POWER;
            }
            return modeFromInput;
        }

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            // The cast throws unless the vehicle base is a VPHydraulicTrackedVehicleController.
            // The EnergyProvider is then fetched from it.
            VPvehicle = (VPHydraulicTrackedVehicleController)vehiclebase;
            this.GetInternalObject();
        }

        public void SetVehicle(Vehicle vehicle)
        {
            this.excavator = vehicle.GetInteriorComponent<IExcavator>();
            this.tracks = vehicle.GetInteriorComponent<ITracks>();
        }

        public void GetInternalObject()
        {
            // The `as` cast leaves energyProvider null if the returned object is not an
            // EnergyProvider.
            energyProvider = VPvehicle.GetInternalObject(typeof(EnergyProvider)) as EnergyProvider;
        }
    }

}
