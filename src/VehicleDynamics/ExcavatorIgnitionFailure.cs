/*
 * Simulates failed starts of an excavator caused by unlocked hydraulics, auto idle or a pressed
 * accelerator, tracking each cause as a flag. SetVehicle must run before SetIgnitionFailure so the
 * ignition controller, tracks, RPM control and engine are fetched. Each call changes one cause and
 * then recomputes the accelerator lock from both accelerator-related flags. A hydraulics failure
 * blocks either the tracks and excavator or the ignition, depending on the configured lock type.
 */
using VehiclePhysics;

#pragma warning disable 0649
namespace VehicleDynamics
{
    public class ExcavatorIgnitionFailure : IExcavatorIgnitionFailure, IVehicleReliant
    {
        private IIgnitionControllerWithBlocker ignitionController;
        private ITracks tracks;
        private IExcavator excavator;
        private IHydraulicRPMControl RPMControl;
        private IEngine engine;
        private bool unlockedHydraulicsFailure;
        private bool enabledAccelFailure;
        private bool enabledAutoIdleFailure;
        private ExcavatorSettings.IgnitionLockType vehicleLockType;
        private float accelerationCap = 1;

        public enum Cause { UnlockedHydraulics, EnabledAutoIdle, EnabledAccelerator };

        public ExcavatorIgnitionFailure(IExcavator _excavator, ExcavatorSettings _settings)
        {
            excavator = _excavator;
            vehicleLockType = _settings.ignitionLockType;
        }

        public void SetVehicle(Vehicle vehicle)
        {
            ignitionController = vehicle.GetInteriorComponent<IIgnitionControllerWithBlocker>();
            tracks = vehicle.GetInteriorComponent<ITracks>();
            RPMControl = vehicle.GetInteriorComponent<IHydraulicRPMControl>();
            engine = vehicle.GetInteriorComponent<IEngine>();
        }

        public void SetIgnitionFailure(Cause cause, bool enable, float accelValue = 0)
        {
            // Changes are ignored while the engine runs, so failures can only be set or cleared
            // with the engine off.
            if (engine.IsWorking())
            {
                return;
            }

            switch (cause)
            {
                case Cause.EnabledAccelerator:
                    accelerationCap = accelValue;
                    enabledAccelFailure = enable;
                    break;
                case Cause.EnabledAutoIdle:
                    enabledAutoIdleFailure = enable;
                    RPMControl.LockAcceleratorToValue(enable, 0);
                    break;
                case Cause.UnlockedHydraulics:
                    // Acts only when the state changes, so the SetBlocked calls stay paired and
                    // this instance adds or removes its blocker once.
                    if (unlockedHydraulicsFailure != enable)
                    {
                        unlockedHydraulicsFailure = enable;
                        if (vehicleLockType == ExcavatorSettings.IgnitionLockType.LockHydraulics)
                        {
                            tracks.SetBlocked(this, enable); // prevents tracks movement
                            excavator.SetBlocked(this, enable); // prevents excavator movement
                        }
                        else if (vehicleLockType == ExcavatorSettings.IgnitionLockType.NoIgnition)
                        {
                            ignitionController.SetBlocked(this, enable); // prevents engine start
                        }
                    }
                    break;
            }


            // The final lock combines both flags, and auto idle wins with 0. For example, an
            // accelerator failure with accelValue 0.3 on its own locks at 0.3; adding auto idle
            // locks at 0. This call overrides the one made in the auto-idle case.
            bool accelerationLocked = enabledAccelFailure || enabledAutoIdleFailure;
            float accelerationToLock = enabledAutoIdleFailure ? 0 : accelerationCap;
            RPMControl.LockAcceleratorToValue(accelerationLocked, accelerationToLock);
        }

        public bool IsFailing => unlockedHydraulicsFailure || enabledAccelFailure || enabledAutoIdleFailure;
    }
}
