/*
 * Cycles through a set of child telemetry panels with the B button. Each press shows the next
 * panel alone, and one extra step hides them all before wrapping around. The panels and the button
 * subscription are set up only after the vehicle service reports a ready vehicle.
 */
using Zenject;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics.Input;

namespace VehicleDynamics
{
    /// <summary>
    /// Means to handle the switching of Telemetries.
    /// </summary>
    public class TelemetryGUIController : MonoBehaviour
    {
        IVehicleService vehicleService;
        IInputService inputService;

        ExtendedTelemetryGUI[] telemetries;
        int count, index;

        [Inject]
        void Inject(IVehicleService vehicleService, IInputService inputService)
        {
            this.vehicleService = vehicleService;
            this.inputService = inputService;
        }

        void Start()
        {
            // Starts at −1 so the first press shows panel 0.
            index = -1;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        void OnVehicleReady()
        {
            inputService.SubscribeButtonPressed(OnButtonPressed, (int)XboxInputDefinition.XboxButton.B);
            // Inactive children are included, so hidden panels are found too.
            telemetries = GetComponentsInChildren<ExtendedTelemetryGUI>(true);
            count = telemetries.Length;
        }

        void OnButtonPressed(InputEventData obj)
        {
            NextVehicle();
        }

        void NextVehicle()
        {
            index++;
            // Cycles through count + 1 slots: with 3 panels the sequence is 0, 1, 2, 3 (none
            // shown), then 0 again. With no panels the index stays 0 and nothing is shown.
            index %= count + 1;

            foreach (ExtendedTelemetryGUI telemetry in telemetries) {
                telemetry.ShowData(false);
            }

            if (index < count) {
                telemetries[index].ShowData(true);
            }
        }

        void OnDestroy()
        {
            // inputService is null if injection never ran, so there is nothing to unsubscribe
            // from.
            if (inputService != null) {
                inputService.UnsubscribeButtonPressed(OnButtonPressed, (int)XboxInputDefinition.XboxButton.B);
            }
        }
    }
}
