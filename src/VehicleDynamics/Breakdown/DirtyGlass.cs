/*
 * Muddies the interior windshield and clears it again, either after a delay tied to the wiper
 * setting or when the wipers play. Break always muddies the glass first and, if the wipers are
 * already running, schedules its own repair. Each wiper play also schedules a repair and tells the
 * other peers that this fault is repaired.
 */
using System.Collections.Generic;
using System;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class DirtyGlass : Breakdown
    {
        public override Id Id => Id.DirtyGlass;
        public override string Locution => "Locution_1975";
        
        private IWindshield windshield;
        private Renderer _renderer;
        private IVehicleWiperManager _vehicleWiperManager;
        private INetworkMessageService _netMessageService;

        private ICoroutineService _coroutineService;
        
        
        [Inject]
        protected void Inject(INetworkMessageService netMessageService, IVehicleWiperManager vehicleWiperManager, ICoroutineService coroutineService)
        {
            _vehicleWiperManager = vehicleWiperManager;
            _netMessageService = netMessageService;
            _coroutineService = coroutineService;
            // Subscribed at injection, before Setup, so wiper plays reach this fault even while
            // the glass is clean.
            _vehicleWiperManager.OnPlayWiper += OnPlayWiper;
        }

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            windshield = userVehicle.GetComponentInVehicle<IWindshield>();
        }

        public override void Break()
        {
            BreakDirtyGlass();
            if(_vehicleWiperManager.GetWiperStatus() > 0)
            {
                _coroutineService.StartCoroutine(this, DelayBreakDirtyGlass(_vehicleWiperManager.GetWiperStatus()));
            }
           
        }

        private IEnumerator<float> DelayBreakDirtyGlass(int wiperStatus)
        {
            // Higher wiper settings clear the glass sooner: status 1 waits 4 seconds and status 3
            // waits 2.
            yield return CoroutineUtils.WaitForSeconds(5f - wiperStatus);
            // Goes through Repair's guard, so a delayed repair on glass that is already clean does
            // nothing.
            Repair();
        }

        private void BreakDirtyGlass()
        {
            windshield.SetInteriorGlassState(GLASS_STATE.MUD);
            base.Break();
        }
       

        public override void Repair()
        {
            if (IsBrokenDown)
            {
                windshield.SetInteriorGlassState(GLASS_STATE.CLEAN);
                base.Repair();
            }
        }

        private void OnPlayWiper(Animator obj)
        {
           
            _coroutineService.StartCoroutine(this, DelayBreakDirtyGlass(_vehicleWiperManager.GetWiperStatus()));
            // Sent at once, before the delayed local repair has run.
            _netMessageService.ServerSendMessageToOthers(NetMessageType.REPAIR_FAILURE,new IntNetMessage((int) Id));
        }

        
    }
}
