/*
 * Turns the stability control off while broken and turns it back on at repair, saving the earlier
 * active state so it can be put back.
 */
using System;
using UnityEngine;
using TellaDor.Vehicles;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class ESPFailure : Breakdown
    {
        public override Id Id => Id.EspBroken;
        public override string Locution => "Locution_1980";

        private IAids aids;
        private bool activeStateBackup;

        [Inject] private INetworkMessageService netService;

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);

            aids = vehicle.GetInteriorComponent<IAids>();
        }

        public override void Break()
        {
            // If ESP is already disabled, the fault is refused: an error is sent and nothing
            // changes.
            if (!aids.IsEspEnabled)
            {
                netService.ClientSendErrorMessage(NetError.BREAKDOWN);
                return;
            }

            // Saved before both flags are cleared. For example, ESP that was enabled but inactive
            // is restored as enabled and inactive.
            activeStateBackup = aids.IsEspActive;
            aids.SetEspEnabled(false);
            aids.SetEspActive(false);
            
            base.Break();
        }

        public override void Repair()
        {
            if (IsBrokenDown)
            {
                aids.SetEspEnabled(true);
                aids.SetEspActive(activeStateBackup);
               
                base.Repair();
            }
        }
    }
}
