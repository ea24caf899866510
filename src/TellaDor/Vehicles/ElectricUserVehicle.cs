/*
 * Configures a vehicle whose perception and breakdown controllers are fetched from the dynamics on
 * each access instead of from fields. Its parsed settings cover the inclinometer, brake assistant,
 * aids and speed control.
 */
using Perception;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleDynamics.ComponentBasedModel;
using VehicleFactory;

namespace TellaDor.Vehicles {
    [RequireComponent(typeof(ConfigurableVehicle))]
    public class ElectricUserVehicle : BaseUserVehicle {
        public override IVehiclePerceptionController PerceptionController => dynamics.GetInteriorComponent<IVehiclePerceptionController>();
        public override IBreakdownController BreakdownController => dynamics.GetInteriorComponent<IBreakdownController>();

        /// <summary>
        /// The inclinometer and aids are skipped when absent. The brake assistant and speed-control
        /// device have no null check and are treated as required.
        /// </summary>
        protected override void ApplyParsedSettings() {
            dynamics.GetInteriorComponent<IInclinometer>()?.ApplyParsedSettings(parsedSettings.inclinometer);
            dynamics.GetInteriorComponent<IBrakeAssistantDevice>()
                .Init(parsedSettings.brakeAssistant);
            dynamics.GetInteriorComponent<IAids>()?.ApplyParsedSettings(parsedSettings);
            ISpeedControlDevice iSpeedControlDevice = dynamics.GetInteriorComponent<ISpeedControlDevice>();
            iSpeedControlDevice.SetCruiseControlEnabled(parsedSettings.cruiseControl);
            iSpeedControlDevice.SetSpeedLimiterEnabled(parsedSettings.speedLimiter);
        }

        protected override void InitUserVehicleBehaviours() {
            ResolvePropulsion();
        }
    }
}
