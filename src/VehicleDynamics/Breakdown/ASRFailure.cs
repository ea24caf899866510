/*
 * Simulates an ASR fault by switching ASR off in the driver-aids component. Setup must run first
 * to fetch that component. Break refuses with a network breakdown error when ASR is already
 * disabled. Otherwise it records whether ASR was active, then disables and deactivates it. Repair,
 * only while broken, re-enables ASR and restores the recorded active state.
 */
using TellaDor.Services;
using System;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class ASRFailure : Breakdown
    {
        public override Id Id => Id.AsrBroken;

        public override string Locution => "Locution_1979";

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
            if(!aids.IsAsrEnabled)
            {
                netService.ClientSendErrorMessage(NetError.BREAKDOWN);
                return;
            }

            // Saved before the two setters below overwrite it. Repair uses it to return ASR to its
            // previous active or idle state.
            activeStateBackup = aids.IsAsrActive;

            aids.SetAsrEnabled(false);
            aids.SetAsrActive(false);

            base.Break();
        }

        public override void Repair()
        {
            if (IsBrokenDown)
            {
                aids.SetAsrEnabled(true);
                // If ASR was inactive at break time, repair re-enables it but leaves it inactive.
                aids.SetAsrActive(activeStateBackup);

                base.Repair();
            }
        }
    }
}
