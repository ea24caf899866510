/*
 * Locks the gearbox, and the gear preselector when the vehicle has one, to model a broken clutch.
 * Setup disables the fault when no gearbox is found, and Break refuses on automatic gearboxes.
 */
using TellaDor.Services;
using System;
using TellaDor.Services.Network.Messages;
using TellaDor.Vehicles;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class ClutchBroken : Breakdown
    {
        public override Id Id => Id.ClutchBroken;
        public override string Locution => "Locution_0049";
        
        /// <summary>
        /// Filled by the controller's container.Inject call, not by Setup.
        /// </summary>
        [Inject] private INetworkMessageService netService;
        private MotorVehicle motorVehicle;
        private IGearbox gearbox;
        private IGearPreselector gearPreselector;

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            gearPreselector = vehicle.GetInteriorComponent<IGearPreselector>();
                
            if (gearbox == null)
            {
                enabled = false;
            }
        }

        public override void Break()
        {
            // Assumes a gearbox exists; Setup disables the fault when the gearbox is missing.
            if (gearbox.IsAutomatic())
            {
                // The fault is not applied: the flag stays false, no event is raised, and an error
                // goes over the network instead.
                netService.ClientSendErrorMessage(NetError.BREAKDOWN);
                return;
            }

            Block(true);
            
            base.Break();
        }

        public override void Repair()
        {
            // Guarded, so repairing an unbroken clutch neither unblocks the gearbox nor raises
            // OnRepair.
            if (isBrokenDown)
            {
                Block(false);
            
                base.Repair();
            }
        }

        private void Block(bool isBlocked)
        {
            gearbox.SetBlocked(isBlocked);
            if (gearPreselector != null)
            {
                gearPreselector.SetBlocked(isBlocked);
            }
        }
    }
}
