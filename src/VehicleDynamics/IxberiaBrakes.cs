/*
 * Brake behaviour for this hauler. Engaging the load-dump brake counts as a parking-brake press,
 * and the ignition stays blocked unless the parking brake is on and not latched.
 */
namespace VehicleDynamics
{
    public class IxberiaBrakes : RigidFrameHaulerBrakes
    {
        public override void SetLoadDumpBrake(bool value)
        {
            if (this.LoadDumpBrake != value)
            {
                this.LoadDumpBrake = value;

                // Only a change of state is handled here, and only engaging the brake marks a
                // press.
                this.anyParkingBrakeJustPressed = value;
                this.VPvehicle.loadDumpBrakeSwitch = this.LoadDumpBrake;
            }
        }

        protected override void ResolveParkingBrakesBlocking()
        {
            // A press while speed is above 0.1 latches BlockedBrakes. The latch is cleared only
            // after the parking brake is released. The press flag is consumed at the end of every
            // call.
            if (anyParkingBrakeJustPressed && this.VPvehicle.speed > 0.1f)
            {
                this.BlockedBrakes = true;
            }
            else if (!ParkingBrake && BlockedBrakes)
            {
                this.BlockedBrakes = false;
            }

            this.VPvehicle.parkingBrakeSwitch = (this.ParkingBrake && !BlockedBrakes);
            this.ignitionController.SetBlocked(this, BlockedBrakes || !ParkingBrake);

            anyParkingBrakeJustPressed = false;
        }
    }
}
