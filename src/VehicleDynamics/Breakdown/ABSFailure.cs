/*
 * Simulates an ABS fault through the vehicle's driver-aids component. Setup must run before Break
 * or Repair, because it fetches that component. Break refuses when ABS is switched off and sends a
 * breakdown error over the network instead. Otherwise Break blocks ABS and then hands over to the
 * base class. Repair unblocks ABS only while the breakdown is active.
 */
using TellaDor.Services;
using System;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class ABSFailure : Breakdown
    {
        public override Id Id => Id.AbsBroken;

        public override string Locution => "Locution_1978";

        private IAids aids;

        private bool activeStateBackup;

        [Inject]
        private INetworkMessageService netService;

        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);

            aids = vehicle.GetInteriorComponent<IAids>();
        }

        public override void Break()
        {
            // Returning here skips base.Break, so a refused break goes no further than the error
            // message.
            if (!aids.IsAbsEnabled)
            {
                netService.ClientSendErrorMessage(NetError.BREAKDOWN);
                return;
            }

            activeStateBackup = aids.IsAbsActive;

            Block(true);

            base.Break();
        }

        public override void Repair()
        {
            if (IsBrokenDown)
            {
                Block(false);
                base.Repair();
            }
        }

        private void Block(bool isBlocked)
        {
            aids.SetBlockedAbs(isBlocked);
        }
    }
}
