/*
 * Feeds brake, handbrake and retarder inputs to the vehicle's brake component. Brake and handbrake
 * axes are forwarded every fixed step. The retarder is driven from button edges in Update, either
 * by jumping to a configured level or by stepping one level up or down. It can also write directly
 * into the physics Input channel, as SetBrakeToMaximun does.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using VehiclePhysics;
using Zenject;
using IInputService = TellaDor.Services.IInputService;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class BrakesInput : VehicleComponentInput<IVehicleBrakes>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int brakeAxis;

        [ActionIdProperty(typeof(RewiredActions))]
        public int handBrakeAxis = 29;

        /// <summary>
        /// Each entry pairs a button with a retarder level. When several buttons go down together,
        /// the first matching entry wins.
        /// </summary>
        public List<InputToValue> retarderPositions;

        private VehicleBase vehicleBase;
        private IVehicleBrakes brakes;
        private Retarder retarder;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            // brakes is the same object as the base's component. The retarder object is needed
            // only to read its number of levels.
            brakes = component;
            // May be null if the vehicle has no Retarder; the step-up button then does nothing.
            retarder = vehicle.VehicleBase.GetInternalObject(typeof(Retarder)) as Retarder;

            vehicleBase = v.VehicleBase;
        }

        public override void FixedUpdate()
        {
            SetBrake();

            SetHandbrake();
        }

        /// <summary>
        /// The retarder is read in Update rather than FixedUpdate because IsButtonDown is true for
        /// a single frame only, and a fixed step can miss it.
        /// </summary>
        public override void Update()
        {
            SetRetarder();
        }

        /// <summary>
        /// This writes the Input channel directly instead of calling the brake component, so it
        /// depends on vehicleBase having been set in Init.
        /// </summary>
        public void SetBrakeToMaximun()
        {
            SetValue(InputData.Brake, Utils.Float2ODBII(1f, 10000f));
        }

        protected virtual void SetBrake()
        {
            brakes.SetBrakesInput(inputService.GetAxis(brakeAxis));
        }

        void SetHandbrake()
        {
            brakes.SetHandbrakeInput(inputService.GetAxis(handBrakeAxis));
        }

        void SetRetarder()
        {
            // A missing or empty list skips every retarder control, including the step buttons
            // below.
            if(retarderPositions==null || !retarderPositions.Any())
                return;

            foreach (InputToValue retarderInputValues in retarderPositions)
            {
                if(IsButtonDown(retarderInputValues.actionId))
                {
                    brakes.SetRetarderLevel(retarderInputValues.value);
                    break;
                }
            }

            // Stepping up stops at retarder.settings.levels. For example, with 3 levels and a
            // current level of 3, nothing happens.
            if (IsButtonDown(110))
            {
                if(retarder != null && brakes.RetarderLevel() < retarder.settings.levels)
                    brakes.SetNextRetarderLevel();
            }

            // Stepping down stops at 0. It does not need the retarder object, so it works even
            // when that object is null.
            if (IsButtonDown(111))
            {
                if (brakes.RetarderLevel() > 0)
                    brakes.SetPreviousRetarderLevel();
            }
        }

        private void SetAxisValue(int axisId, int idValue)
        {
            //Rewired devuelve un float de 0 a 1, el rev devuelve un int de -10000 a 10000
            int rev = Utils.Float2ODBII(inputService.GetAxis(axisId), 10000);
            SetValue(idValue, rev);
        }

        /// <summary>
        /// Writes to the Input channel of the physics data. GetData below reads the same channel
        /// back.
        /// </summary>
        protected override void SetValue(int idValue, int value)
        {
            vehicleBase.data.Set(Channel.Input, idValue, value);
        }

        protected int GetData(int idValue)
        {
            return vehicleBase.data.Get(Channel.Input, idValue);
        }
    }
}
