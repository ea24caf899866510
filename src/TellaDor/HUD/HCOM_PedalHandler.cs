/*
 * Base for pedal bars fed by the main vehicle's input component; subclasses set _pedalDescriptor
 * before calling InitializeComponent.
 */
using static TellaDor.Services.DriverTargetService;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_PedalHandler : GenericPanelHandler
    {
        protected IVehicleInput mainVehicleInput;

        protected HDES_PedalDescriptor _pedalDescriptor;
        protected PedalHandler _pedalHandler;

        /// <summary>
        /// Unlike the telemetry variant, this uses the target and the fill image without checks, so
        /// both must exist.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _pedalHandler = new PedalHandler(_pedalDescriptor);
            mainVehicleInput = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();

            _pedalDescriptor.TargetTransform.gameObject.SetActive(false);
            _pedalDescriptor.FillImage.color = _pedalDescriptor.NeutralColor;
            base.InitializeComponent(screen, descriptor);
        }

        public void SetObjetive(TargetKey targetType, float minValue, float maxValue)
        {
            _pedalHandler.SetObjetive(targetType, minValue, maxValue);
        }
    }
}
