/*
 * Turns the brake commands of a diesel-electric hauler into writes on the physics controller's
 * input data channel and into blocks on the gearbox and ignition. The setters write at once: slot
 * 2 for the retarder, slot 3 for the parking brake and slot 4 for the service brake. Update must
 * follow both SetVehiclePhysics and SetVehicle. It first blocks the gearbox from the controller's
 * brake switches, then recomputes those switches, the brake lock and the ignition block. The
 * gearbox step reads switches written by the previous Update, so it follows them one frame late.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    /// <summary>
    /// Adaptador del componente IVPBrakes (VehiclePhysics) a todas las interfaces de frenos (datalnk, interior) necesarias para el vehiculo RigidFrameHauler.
    /// </summary>
    public class RigidFrameHaulerBrakes : IRigidFrameHaulerBrakes, IVehiclePhysicsReliant
    {
        protected VPDieselElectricController VPvehicle;
        #region IVehiclePhysicsReliant
        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            this.VPvehicle = (VPDieselElectricController)vehiclebase;

            this.initialFrontBrakesTorque = VPvehicle.frontServiceBrakeTorque;
            this.initialRearBrakesTorque = VPvehicle.rearServiceBrakeTorque;
            this.initialMaxServiceToRetarderInput = VPvehicle.maxServiceToRetarderInput;
        }
        #endregion

        #region IVehicleReliant
        public void SetVehicle(Vehicle vehicle)
        {
            this.gearbox = vehicle.GetInteriorComponent<IGearbox>();

            var iVehicleInput = vehicle.GetInteriorComponent<IVehicleInput>();
            iVehicleInput.SetBrakeBusChannel(4);

            // The ignition block set right after this starts as blocked, since ParkingBrake is
            // still false at this point.
            this.ignitionController = vehicle.GetInteriorComponent<IIgnitionControllerWithBlocker>();
            // Bloqueo inicial del contacto:
            this.ignitionController.SetBlocked(this, !this.ParkingBrake);
        }
        #endregion

        #region LoadDumpBrake
        public bool LoadDumpBrake { get; protected set; }
        /// <summary>
        /// Turning the brake on marks a fresh engagement; turning it off clears the mark. No
        /// channel is written here; the controller switch follows in ResolveParkingBrakesBlocking.
        /// </summary>
        public virtual void SetLoadDumpBrake(bool value)
        {
            if (this.LoadDumpBrake != value)
            {
                this.LoadDumpBrake = value;
                this.anyParkingBrakeJustPressed = value;
            }
        }
        #endregion

        #region ParkingBrake
        public bool ParkingBrake { get; private set; }
        public void SetParkingBrake(bool value)
        {
            if (this.ParkingBrake != value)
            {
                this.ParkingBrake = value;
                this.anyParkingBrakeJustPressed = value;
                this.VPvehicle.data.Set(Channel.Input, 3, this.ParkingBrake ? 10000 : 0);
            }
        }
        #endregion

        #region ServiceBrake
        public bool BlockedBrakes { get; protected set; }
        public float ServiceBrake { get; private set; }
        public float RetarderPedal { get; private set; }

        private IGearbox gearbox;
        private bool isGearboxBlocked;
        protected IIgnitionControllerWithBlocker ignitionController;
        protected bool anyParkingBrakeJustPressed;

        public void SetRetarderBrake(float value)
        {
            RetarderPedal = value;
            VPvehicle.data.Set(Channel.Input, 2, Utils.Float2ODBII(RetarderPedal));
        }

        public void SetServiceBrake(float value)
        {
            // With auto brake active the requested value is ignored, ServiceBrake keeps its old
            // value, and 10000 is written instead.
            if (!AutoBrakeEnable())
            {
                this.ServiceBrake = value;
                VPvehicle.data.Set(Channel.Input, 4, Utils.Float2ODBII(ServiceBrake));
            }
            else
                VPvehicle.data.Set(Channel.Input, 4, 10000);
        }

        /// <summary>
        /// One pedal drives both brakes. Its lower half maps to the retarder, and its upper half
        /// holds the retarder at full and adds service brake. For example, 0.25 gives retarder 0.5
        /// and service 0, while 0.75 gives retarder 1 and service 0.5.
        /// </summary>
        public void SetRetarderAndServiceBrake(float value)
        {
            float retarderPedal = 0.0f;
            float serviceBrake = 0.0f;

            if (!AutoBrakeEnable())
            {
                if (value < 0.5)
                {
                    retarderPedal = value * 2.0f;
                }
                else
                {
                    retarderPedal = 1.0f;
                    serviceBrake = (value - 0.5f) * 2.0f;
                }

                this.RetarderPedal = retarderPedal;
                this.ServiceBrake = serviceBrake;
            }
            else
            {
                // Si el freno automático está activado, no puedo desacelerar con freno de motor.
                serviceBrake = 1.0f;
            }

            // With auto brake active, retarder 0 and service 1 are written, while RetarderPedal
            // and ServiceBrake keep their last values.
            VPvehicle.data.Set(Channel.Input, 2, Utils.Float2ODBII(retarderPedal));
            VPvehicle.data.Set(Channel.Input, 4, Utils.Float2ODBII(serviceBrake));
        }
        #endregion

        public void Update()
        {
            ResolveGearBoxBlocking();
            ResolveParkingBrakesBlocking();
        }

        #region On done

        private float initialFrontBrakesTorque;
        private float initialRearBrakesTorque;
        private float initialMaxServiceToRetarderInput;

        private void ResolveGearBoxBlocking()
        {
            // SetBlocked is called only on a change, tracked by isGearboxBlocked.
            if (VPvehicle.loadDumpBrakeSwitch || VPvehicle.parkingBrakeSwitch)
            {
                if (!isGearboxBlocked)
                {
                    isGearboxBlocked = true;
                    gearbox.SetBlocked(isGearboxBlocked);
                }
            }
            else if (!VPvehicle.loadDumpBrakeSwitch && !VPvehicle.parkingBrakeSwitch && isGearboxBlocked)
            {
                isGearboxBlocked = false;
                gearbox.SetBlocked(isGearboxBlocked);
            }
        }

        /// <summary>
        /// BlockedBrakes clears only on an Update where neither brake is engaged and no fresh
        /// engagement is pending. While it is set, both controller switches stay off.
        /// </summary>
        protected virtual void ResolveParkingBrakesBlocking()
        {
            // si las han pulsado mientras está andando ponemos bloqueado para que no se pueda quitar hasta que se pare del todo
            if (this.anyParkingBrakeJustPressed && VPvehicle.speed > 0.1f)
            {
                this.BlockedBrakes = true; // <- para bloquear el freno
            }
            else if (!this.ParkingBrake && !this.LoadDumpBrake )
            {
                this.BlockedBrakes = false;
            }

            // el freno de estacionamiento desbloqueará al estacionario del retardador:
            VPvehicle.parkingBrakeSwitch = this.ParkingBrake && !this.BlockedBrakes;
            VPvehicle.loadDumpBrakeSwitch = this.LoadDumpBrake && !this.BlockedBrakes;
            // Unblocking the ignition needs ParkingBrake true and BlockedBrakes false.
            this.ignitionController.SetBlocked(this, this.BlockedBrakes || !this.ParkingBrake);

            // Clearing the flag here means a fresh engagement counts only in the first Update
            // after its setter call.
            this.anyParkingBrakeJustPressed = false;
        }

        /// <summary>
        /// True only when speed is below 0.5, the gearbox automatic mode is not N, input slot 1
        /// read back over 10000 is at most 0.1, and the auto speed mode is Off.
        /// </summary>
        private bool AutoBrakeEnable()
        {
            return VPvehicle.speed < 0.5f && gearbox.GetAutomaticMode() != GearboxAutomaticGear.N &&
                (VPvehicle.data.Get(Channel.Input, 1))/10000f <=0.1f
                && VPvehicle.autoSpeedMode == VPDieselElectricController.AutoSpeedMode.Off;
        }

        #endregion
    }
}
