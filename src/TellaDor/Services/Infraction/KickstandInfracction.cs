/*
 * Flags starting the ignition while the kickstand is mounted. Inject only stores the vehicle
 * service and disables the component. Init resolves the kickstand and ignition controller, enables
 * Update only when a kickstand exists, and wires the filter's OnHigh edge to FireInfractionEvent.
 * Each frame, Update feeds the combined condition into the filter.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class KickstandInfracction : InfractionMonobehaviour
    {
        IKickstand kickstand;
        IIgnitionController ignitionController;
        IVehicleService vehicleService;
        FilteredSignalEdge flankedIgnitionWithKickstand;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // The component stays disabled so that Update cannot run before Init has resolved the
            // components it reads.
            enabled = false;
        }

        public override void Init()
        {
            kickstand = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IKickstand>();
            ignitionController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>();
            enabled = kickstand != null;
            flankedIgnitionWithKickstand = new FilteredSignalEdge(0.1f, 0.1f);
            flankedIgnitionWithKickstand.OnHigh += OnIgnitionWithKickstandDetected;
            _initialized = true;
        }

        void OnIgnitionWithKickstandDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if(!_initialized)
                return;
            // True only while the kickstand reports mounted and the key is at Ignite; every other
            // key state gives false.
            bool ignitionToKickstan = kickstand.IsMounted && ignitionController.KeyStatus == IgnitionState.Ignite;
            flankedIgnitionWithKickstand.Update(ignitionToKickstan);
        }

        public override bool IsInfringing()
        {
            return flankedIgnitionWithKickstand!=null && flankedIgnitionWithKickstand.RawSignal;
        }

        public override void Dispose()
        {
            if(_initialized)
                flankedIgnitionWithKickstand.OnHigh -= OnIgnitionWithKickstandDetected;
            base.Dispose();
        }
    }
}
