/*
 * Fires an infraction when the ignition key is in the Ignite position while the ignition
 * controller reports it blocked. Each frame, Update feeds that condition into a
 * FilteredSignalEdge, and the edge's OnHigh calls FireInfractionEvent directly.
 */
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class WrongIgnitionInfraction : InfractionMonobehaviour
    {
        private IIgnitionController ignitionController;
        private FilteredSignalEdge flankedWrongIgnition;


        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            // Disabled until Init creates the edge, since Update uses the edge without a null
            // check.
            this.enabled = false;
            this.ignitionController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>();
        }

        public override void Init()
        {
            flankedWrongIgnition = new FilteredSignalEdge(3f, 1f);

            flankedWrongIgnition.OnHigh += FireInfractionEvent;
            _initialized = true;
            this.enabled = true;
        }

        public override bool IsInfringing()
        {
            return flankedWrongIgnition != null && flankedWrongIgnition.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                // Only Init attaches the handler, so it is detached only after Init ran.
                flankedWrongIgnition.OnHigh -= FireInfractionEvent;
            }
            base.Dispose();
        }

        void Update()
        {
            bool blocked = ignitionController.IsBlocked;
            bool igniteActived = ignitionController.KeyStatus == IgnitionState.Ignite;
            flankedWrongIgnition.Update(igniteActived && blocked);
        }
    }
}
