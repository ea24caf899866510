/*
 * Turns two door buttons into door toggles on every Update, in one of two modes. In WithMainDoor
 * mode, a press of each button toggles the main door or the secondary doors. In
 * AllDoorsAreSecondaries mode only the other-doors button counts: its hold time is fed to a
 * SignalTime, and the result toggles every door.
 */
using Rewired;
using TellaDor.Services;
using UnityEngine;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class DoorsInput : BaseInputModule
    {
        public enum Mode
        {
            WithMainDoor, AllDoorsAreSecondaries
        };

        public Mode mode;
        [ActionIdProperty(typeof(RewiredActions))]
        public int openMainDoor = 122;
        [ActionIdProperty(typeof(RewiredActions))]
        public int openOthersDoors = 123;

        protected IDoorCollection doors;

        private SignalTime buttonTimeHandler;

        private const float LONG_PRESSED_TIME = 2;

        public override void Init(IVehicle v, IInputService inputService)
        {
            doors = v.GetInteriorComponent<IDoorCollection>();
            base.Init(v, inputService);
            
            // Long-press threshold of 2, in the units returned by GetButtonTimePressed.
            buttonTimeHandler = new SignalTime(LONG_PRESSED_TIME);
        }

        public override void Update()
        {
            if (!enabled) return;

            if (mode == Mode.WithMainDoor)
            {
                WithMainDoor();
                return;
            }

            AllSecondaries();
        }

        /// <summary>
        /// Virtual so DoorsWithRampInput can replace the secondary-door handling.
        /// </summary>
        protected virtual void WithMainDoor()
        {
            if (inputService.GetButtonDown(openMainDoor))
            {
                doors.ToogleMainDoor();
            }

            if (inputService.GetButtonDown(openOthersDoors))
            {
                doors.ToogleSecondaryDoors();
            }
        }

        private void AllSecondaries()
        {
            buttonTimeHandler.SetSignalTime(inputService.GetButtonTimePressed(openOthersDoors));

            if (doors.IsAnyOpen())
            {
                if (buttonTimeHandler.IsShortTimePulse)
                {
                    doors.ToogleAll();
                }
            }
            else if (!doors.IsAnyOpen())
            {
                // With every door closed, either a short pulse or reaching the long time toggles
                // the doors; with any door open, only a short pulse does.
                if (buttonTimeHandler.IsShortTimePulse || buttonTimeHandler.IsLongTime)
                {
                    doors.ToogleAll();
                }
            }
        }
    }
}
