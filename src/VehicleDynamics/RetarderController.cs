/*
 * Each frame it writes the effective retarder level into the vehicle's input channel. The level is
 * forced to 0 whenever the throttle is pressed, Gear() is 0 or the clutch is down. If the gearbox
 * did not require throttle for automatic upshifts when SetVehicle ran, level changes toggle that
 * requirement. SetVehicle must run before Update.
 */
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
    public class RetarderController : MonoBehaviour, IRetarderController, IVehicleReliant
    {
        VehiclePhysics.VehicleBase vehicle;
        IVehicleInput input;
        IGearbox gearboxController;
        IVehicleBrakes vehicleBrakes;
        float throttle;
        float clutch;
        int gear;
        int currentRetarderLevel;
        bool _checkRetarderWithGearbox = false;

        public int RealRetarderLevel { get; set; }

        public void SetVehicle(Vehicle v)
        {
            input = v.GetInteriorComponent<IVehicleInput>();
            gearboxController = v.GetInteriorComponent<IGearbox>();
            vehicleBrakes = v.GetInteriorComponent<IVehicleBrakes>();
            vehicle = v.VehicleBase;
            // Decided once here, so a gearbox that already required throttle is never toggled by
            // this class.
            if (!gearboxController.AutomaticGearUpRequiresThrottle)
            {
                _checkRetarderWithGearbox = true;
            }
        }
        public void Update()
        {
            throttle = input.Throttle();
            clutch = input.ClutchPedal();
            gear = gearboxController.Gear();
            RealRetarderLevel = vehicleBrakes.RetarderLevel();
            vehicle.data.Set(VehiclePhysics.Channel.Input, VehiclePhysics.InputData.Retarder, RetarderValue(RealRetarderLevel, throttle, clutch, gear));

            // currentRetarderLevel starts at 0, so the first nonzero level triggers the check.
            if (_checkRetarderWithGearbox && currentRetarderLevel != RealRetarderLevel)
            {
                currentRetarderLevel = RealRetarderLevel;
                CheckAutomaticGearUpRequiresThrottle();
            }

        }

        private int RetarderValue(int retarderLevel, float throttle, float clutch, int gear)
        {
            // Throttle 0.05, gear 3 and clutch 0 pass the level through. Throttle 0.2 returns 0.
            if (throttle > 0.1f || gear == 0 || clutch > 0.5f)
                return 0;
            else
            {
                return retarderLevel;
            }
        }

        private void CheckAutomaticGearUpRequiresThrottle()
        {
            if (RealRetarderLevel == 4 || RealRetarderLevel == 5)
            {
                gearboxController.AutomaticGearUpRequiresThrottle = true;
            }
            else
            {
                gearboxController.AutomaticGearUpRequiresThrottle = false;
            }
        }
    }
}
