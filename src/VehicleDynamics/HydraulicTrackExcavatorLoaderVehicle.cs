/*
 * Extends the tracked excavator with an openable loader bucket. It follows the same sequence as
 * the backhoe variant: bucket, optional priority modes, hydraulic RPM control, ignition failure,
 * then heavy-load mode.
 */
using TellaDor.Services;
using UnityEngine;
using VehiclePhysics;
using Zenject;

namespace VehicleDynamics {
    public class HydraulicTrackExcavatorLoaderVehicle : HydraulicTrackExcavatorVehicle {

        [SerializeField]
        private ExcavatorLoaderSettings excavatorSettings;

        private HydraulicRPMControl hydraulicRPMControl;

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();

            var openableBucket = new ExcavatorOpenableBucket(this.excavatorSettings);
            AddInteriorComponent(typeof(IExcavatorOpenableBucket), openableBucket);
            // The same bucket object is also registered as IExcavator, so code that only knows the
            // generic excavator interface reaches this instance.
            AddInteriorComponent(typeof(IExcavator), openableBucket);
            InjectVehicle(openableBucket, true);

            if (this.excavatorSettings.hasPriorityModes)
            {
                var priorityModes = new ExcavatorPriorityModes();
                AddInteriorComponent(typeof(IExcavatorPriorityModes), priorityModes);
                InjectVehicle(priorityModes, true);
            }

            // The only component in this method that is added to the internal dependencies and
            // injected from both the physics and the vehicle stores.
            this.hydraulicRPMControl = new HydraulicRPMControl(this.excavatorSettings);
            AddInteriorComponent(typeof(IHydraulicRPMControl), this.hydraulicRPMControl);
            AddToInternalDependencies(this.hydraulicRPMControl);
            InjectVehiclePhysics(this.hydraulicRPMControl);
            InjectVehicle(this.hydraulicRPMControl);

            // Built after the bucket because it takes that instance, which ties ignition failure
            // to the openable-bucket excavator.
            var excavatorIgnitionFailure = new ExcavatorIgnitionFailure(openableBucket, this.excavatorSettings);
            AddInteriorComponent(typeof(IExcavatorIgnitionFailure), excavatorIgnitionFailure);
            InjectVehicle(excavatorIgnitionFailure);            

            var heavyLoadMode = new HeavyLoadMode();
            AddInteriorComponent(typeof(IHeavyLoadMode), heavyLoadMode);
            InjectVehicle(heavyLoadMode);            
        }
    }

}
