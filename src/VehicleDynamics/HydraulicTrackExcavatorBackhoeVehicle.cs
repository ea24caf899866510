/*
 * Extends the tracked excavator with a backhoe arm. After the base registers ignition, tracks,
 * fuel and sensors, it adds the arm, optional priority modes, hydraulic RPM control, an
 * ignition-failure component and a heavy-load mode. The arm instance is created first because the
 * ignition-failure component is built around it.
 */
using TellaDor.Services;
using UnityEngine;
using VehiclePhysics;
using Zenject;

namespace VehicleDynamics {
    public class HydraulicTrackExcavatorBackhoeVehicle : HydraulicTrackExcavatorVehicle {

        [SerializeField]
        private ExcavatorBackhoeSettings excavatorSettings;
        
        private HydraulicRPMControl hydraulicRPMControl;

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();

            var excavator = new ExcavatorBackhoe(this.excavatorSettings);
            AddInteriorComponent(typeof(IExcavator), excavator);
            InjectVehicle(excavator, true);

            // Priority modes are registered only when the settings enable them, so
            // IExcavatorPriorityModes lookups find nothing on other machines.
            if (this.excavatorSettings.hasPriorityModes)
            {
                var priorityModes = new ExcavatorPriorityModes();
                AddInteriorComponent(typeof(IExcavatorPriorityModes), priorityModes);
                InjectVehicle(priorityModes, true);
            }

            // Built from the same settings object as the arm, and the only component here that is
            // also added to the internal dependencies and injected from both stores.
            this.hydraulicRPMControl = new HydraulicRPMControl(this.excavatorSettings);
            AddInteriorComponent(typeof(IHydraulicRPMControl), this.hydraulicRPMControl);
            AddToInternalDependencies(this.hydraulicRPMControl);
            InjectVehiclePhysics(this.hydraulicRPMControl);
            InjectVehicle(this.hydraulicRPMControl);

            var excavatorIgnitionFailure = new ExcavatorIgnitionFailure(excavator, this.excavatorSettings);
            AddInteriorComponent(typeof(IExcavatorIgnitionFailure), excavatorIgnitionFailure);
            InjectVehicle(excavatorIgnitionFailure);            

            var heavyLoadMode = new HeavyLoadMode();
            AddInteriorComponent(typeof(IHeavyLoadMode), heavyLoadMode);
            InjectVehicle(heavyLoadMode);
        }
    }

}
