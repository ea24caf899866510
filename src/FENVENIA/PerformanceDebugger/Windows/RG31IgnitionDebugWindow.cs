/*
 * Shows, read-only, the ignition state of the main vehicle's RG31 ignition controller in a
 * scrolling window. DoStart fetches the component once through the injected vehicle service, and
 * PrintWindow draws nothing when that lookup found none.
 */
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class RG31IgnitionDebugWindow : BaseWindow
    {
        /// <summary>
        /// Zenject fills this field, so DoStart depends on injection having happened before it
        /// runs.
        /// </summary>
        [Inject]
        private VehicleDynamics.IVehicleService _vehicleService;

        private VehicleDynamics.MilitaryRG31IgnitionControllerComponent _component;

        Vector2 scroll= Vector2.zero;

        protected override Vector2 WindowSize()
        {
            return new Vector2(250, 400);
        }

        protected override void DoStart()
        {
            // The component is looked up only once. A later change of MainVehicle is not followed,
            // and the window keeps this reference.
            _component = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.MilitaryRG31IgnitionControllerComponent>();
        }

        protected override void PrintWindow()
        {
            if (ObjectUtil.IsNull(_component))
            {
                return;
            }

           scroll = GUILayout.BeginScrollView(scroll);

            PrintIgnitionParams();

            GUILayout.EndScrollView();
        }

        private void PrintIgnitionParams()
        {
            GUILayout.Label($"HandBrakeEngaged {_component.HandBrakeEngaged:0.00}");
            GUILayout.Label($"NeutralEngaged {_component.NeutralEngaged:0.00}");
            // The DashboardEnabled label shows the KeyActive value, and IgnitionButton below shows
            // Ignition.
            GUILayout.Label($"DashboardEnabled {_component.KeyActive:0.00}");
            GUILayout.Label($"Battery1Enabled {_component.Battery1Enabled:0.00}");
            GUILayout.Label($"Battery2Enabled {_component.Battery2Enabled:0.00}");
            GUILayout.Label($"IgnitionButton {_component.Ignition:0.00}");
            GUILayout.Label($"IgnitionStatus {_component.Status.ToString()}");
        }

    }
}
