/*
 * Replaces the WithMainDoor handling of DoorsInput to add a ramp. The main door still toggles on a
 * press, while the other-doors button, timed through its own SignalTime, opens and closes the
 * secondary doors and extends or retracts the ramp.
 */
using Rewired;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class DoorsWithRampInput : DoorsInput
    {
        private IRampControl ramp;
        /// <summary>
        /// Separate from the base class's private handler, which is still created but is only used
        /// in AllDoorsAreSecondaries mode.
        /// </summary>
        private SignalTime buttonTimeHandler;

        private const float LONG_PRESSED_TIME = 2;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            ramp = v.GetInteriorComponent<IRampControl>();
            buttonTimeHandler = new SignalTime(LONG_PRESSED_TIME);
        }

        protected override void WithMainDoor()
        {
            HandleMainDoor();
            HandleSecondaryDoorWithRamp();
        }

        private void HandleMainDoor()
        {
            if (inputService.GetButtonDown(openMainDoor))
            {
                doors.ToogleMainDoor();
            }
        }

        private void HandleSecondaryDoorWithRamp()
        {
            buttonTimeHandler.SetSignalTime(inputService.GetButtonTimePressed(openOthersDoors));

            // Doors open: a short pulse retracts the ramp and then toggles the doors, and reaching
            // the long time extends the ramp.
            if (doors.IsSecondaryDoorsOpen())
            {
                if (buttonTimeHandler.IsShortTimePulse)
                {
                    ramp.Retract();
                    doors.ToogleSecondaryDoors();
                }

                if (buttonTimeHandler.IsLongTime)
                {
                    ramp.Extend();
                }
            }

            else if (!doors.IsSecondaryDoorsOpen())
            {
                // Doors closed: releasing the button toggles them, and reaching the long time both
                // toggles them and extends the ramp.
                if (inputService.GetButtonUp(openOthersDoors))
                {
                    doors.ToogleSecondaryDoors();
                }

                if (buttonTimeHandler.IsLongTime)
                {
                    doors.ToogleSecondaryDoors();
                    ramp.Extend();
                }
            }
        }
    }
}
