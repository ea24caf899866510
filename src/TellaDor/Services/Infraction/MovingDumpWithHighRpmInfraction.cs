/*
 * Flags raising or lowering the dump body near either end of its travel while the engine runs
 * above 1000 rpm. Inject resolves the dumper and engine from the main vehicle. Init creates the
 * filter, sends its OnHigh edge straight to FireInfractionEvent, and enables Update only when both
 * components exist.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class MovingDumpWithHighRpmInfraction : InfractionMonobehaviour
    {
        IDumper dumper;
        IEngine engine;
        FilteredSignalEdge flankedMovingDumpWithHighRpm;

        /// <summary>
        /// Engine speed must be strictly above this value, so exactly 1000 rpm does not count.
        /// </summary>
        const float maxRPMforInfracting = 1000;

        bool highRPM;
        bool isDumpmoving;
        bool isInDangerZone;
        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            enabled = false;
            this.dumper = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IDumper>();
            this.engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
        }

        public override void Init()
        {
            flankedMovingDumpWithHighRpm = new FilteredSignalEdge(1f,1f);            
            flankedMovingDumpWithHighRpm.OnHigh += FireInfractionEvent;

            if(dumper != null && engine != null)
            {
                _initialized = true;
                enabled = true;
            }
        }

        public override bool IsInfringing()
        {
            return flankedMovingDumpWithHighRpm!=null && flankedMovingDumpWithHighRpm.RawSignal;
        }

        void Update()
        {
            highRPM = engine.Rpm() > maxRPMforInfracting;
            isDumpmoving = dumper.IsDumpGoingUp || dumper.IsDumpGoingDown;
            // The danger zone is the outer ends of the dump position. A position of 0.9 or 0.1
            // qualifies; 0.5 does not, and neither does exactly 0.8 or 0.2.
            isInDangerZone = dumper.DumpPosition > 0.8f || dumper.DumpPosition < 0.2f;
            flankedMovingDumpWithHighRpm.Update( highRPM && isDumpmoving && isInDangerZone );
        }

        public override void Dispose()
        {
            if(_initialized)
                flankedMovingDumpWithHighRpm.OnHigh -= FireInfractionEvent;
            base.Dispose();
        }
    }
}
