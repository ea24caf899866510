/*
 * Base for breakdowns that act on a vehicle's wheels. Setup resolves the physics VehicleBase and
 * the IWheels component, and every other helper forwards to one of these, so Setup must run before
 * any of them. Subclasses pick a wheel through GetWheelIndex or GetWheel, then read or change its
 * radius and tire friction through VehicleBase.
 */
using VehicleDynamics.Components;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown{
    public abstract class WheelBreakdown : Breakdown
    {
        IWheels wheels;
        protected VehicleBase vehicleBase;

        public override void Setup(TellaDor.Vehicles.IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);

            // The cast throws InvalidCastException if the vehicle is not a Vehicle.
            vehicleBase = ((Vehicle)vehicle).VehicleBase;
            wheels = vehicle.GetInteriorComponent<IWheels>();
        }

        protected VPWheelCollider GetWheel()
        {
            // Always the wheel at axle 0 with the default position; the cast below expects
            // WheelStates to hold VehicleDynamicWheelState entries and throws otherwise.
            int wheelIndex = GetWheelIndex(0, WheelPosition.Default);
            VehicleDynamicWheelState wheelState = (VehicleDynamicWheelState)wheels.WheelStates()[wheelIndex];
            return wheelState.wheelCol;
        }


        protected int GetWheelIndex(int axleIndex, WheelPosition wheelPosition = WheelPosition.Default)
        {
            return vehicleBase.GetWheelIndex(axleIndex, wheelPosition.Translate2VehicleBaseWheelPos());
        }

        protected float GetWheelRadius(int wheelIndex)
        {
            return vehicleBase.GetWheelRadius(wheelIndex);
        }

        protected TireFriction GetTireFriction()
        {
            // Lookup order: a FrontRearTires component wins and yields its front tires, then the
            // two controller types are tried; with none of them the result is null, which callers
            // must handle.
            FrontRearTires t  = vehicleBase.GetComponent<FrontRearTires>();
            if (t != null)
                return t.frontTires;


            VPVehicleController vpv = vehicleBase as VPVehicleController;
            if (vpv != null)
                return vpv.tireFriction;

            VPTwoWheelController twc = vehicleBase as VPTwoWheelController;
            if (twc != null)
                return twc.tireFriction;

            return null;
        }

        protected void SetWheelRadius(int wheelIndex, float newRadius)
        {
            vehicleBase.SetWheelRadius(wheelIndex, newRadius);
        }

        protected void SetWheelTireFriction(int wheelIndex, TireFriction newTyreFriction)
        {
            vehicleBase.SetWheelTireFriction(wheelIndex, newTyreFriction);
        }

        protected TireFriction GetWheelTireFriction(int wheelIndex)
        {
            return vehicleBase.GetWheelTireFriction(wheelIndex);
        }
    }
}
