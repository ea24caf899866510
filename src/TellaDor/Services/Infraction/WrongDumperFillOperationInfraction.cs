/*
 * Raises infractions for dumper loading using the scenery cargo manager. Update scans the unload
 * zone containers whenever the manager reports a zone change and feeds an overload flag into a
 * FilteredSignalEdge; the edge's OnHigh fires the infraction. Separately, when the user clears
 * dumper loads, OnUserClearDumpers fires one infraction if any dumper was only partly filled.
 */
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using Zenject;

namespace TellaDor.Services.Infraction
{ 
    public class WrongDumperFillOperationInfraction : InfractionMonobehaviour
    {
        private IDeformableTerrainsOperationsService deformableTerrainsService;
        private ISceneryCargoManager cargoManager;
        private FilteredSignalEdge flankedOverloadDumper;
        /// <summary>
        /// Kept between frames: it is recomputed only when a zone change is reported, and otherwise
        /// the last value keeps feeding the edge.
        /// </summary>
        private bool overloadDumper;





        [Inject]
        void Inject(IDeformableTerrainsOperationsService deformableTerrainsService)
        {
            this.enabled = false;
            this.deformableTerrainsService = deformableTerrainsService;
        }

        public override void Init()
        {
            if (this.deformableTerrainsService != null)
                cargoManager = deformableTerrainsService.GetCargoManager();

            // Without a cargo manager, the component stays disabled and nothing is subscribed.
            if(cargoManager != null)
            {
                cargoManager.OnUserClearDumpersLoad += OnUserClearDumpers;
                flankedOverloadDumper = new FilteredSignalEdge(0f, 1f);

                flankedOverloadDumper.OnHigh += OnOverloadDumper;
                this.enabled = true;
                _initialized = true;
            }
        }

        private void OnOverloadDumper()
        {
            FireInfractionEvent();
        }

        void OnUserClearDumpers(float[] dumpersFillLevels)
        {
            // At most one infraction per clear. A level strictly between 0 and 1 counts as
            // partial, e.g. levels {0, 1, 0.6, 0.3} fire once and {0, 1} fire nothing.
            bool infractionExecuted = false;
            for (int i = 0; i < dumpersFillLevels.Length; i++)
            {
                if(dumpersFillLevels[i] > 0 && dumpersFillLevels[i] < 1 && !infractionExecuted)
                {
                    FireInfractionEvent();
                    infractionExecuted = true;
                }
            }
            infractionExecuted = false;
        }

        public override bool IsInfringing()
        {
            return flankedOverloadDumper != null && flankedOverloadDumper.RawSignal;
        }

        public override void Dispose()
        {
            // Detaches only if Init found a cargo manager and subscribed.
            if(_initialized)
                cargoManager.OnUserClearDumpersLoad -= OnUserClearDumpers;
        }

        void Update()
        {
            // Containers are rescanned only on frames where the manager reports a zone change.
            if (cargoManager.HasAnyZoneChange)
            {
                
                // Reset before the scan, so the flag clears when no container is over the limit.
                overloadDumper = false; 
                foreach (var container in cargoManager.GetUnloadZoneContainers)
                {
                    // A ratio above 1.2 counts as overloaded, e.g. 1.25 sets the flag and 1.2 does
                    // not.
                    if (container.GetCargoRatio > 1.2f) 
                        overloadDumper = true;
                }
            }
            flankedOverloadDumper.Update(overloadDumper);
        }
    }
}
