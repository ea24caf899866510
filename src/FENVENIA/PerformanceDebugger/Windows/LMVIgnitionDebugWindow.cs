using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Read-only debug window showing the starting-control state of the main vehicle's LMV
    /// ignition component.
    /// </summary>
    public class LMVIgnitionDebugWindow : BaseWindow
    {
        [Inject]
        private VehicleDynamics.IVehicleService _vehicleService;

        private VehicleDynamics.MilitaryLMVIgnitionControllerComponent _component;

        protected override Vector2 WindowSize()
        {
            return new Vector2(250, 200);
        }

        protected override void DoStart()
        {
            // The component is looked up once, at start, on the main vehicle's interior.
            _component = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.MilitaryLMVIgnitionControllerComponent>();
        }

        protected override void PrintWindow()
        {
            // Nothing is drawn until a component has been found, so the window stays empty when
            // the vehicle has none.
            if (ObjectUtil.IsNull(_component))
            {
                return;
            }

            // Each label reads the component's live value at every redraw.
            GUILayout.Label($"Status {_component.Status}");
            GUILayout.Label($"KeyStatus {_component.KeyStatus}");
            GUILayout.Label($"KeyEnabled {_component.KeyEnabled}");
            GUILayout.Label($"TgcEnabled {_component.TgcEnabled}");
            GUILayout.Label($"IsBlocked {_component.IsBlocked}");
        }
    }
}
