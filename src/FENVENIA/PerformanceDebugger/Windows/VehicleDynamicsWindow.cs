/*
 * Debug window whose single button resets the inertia tensor on the cached rigidbody of every
 * VehicleBase found in the scene, so Unity recomputes it from the current colliders.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class VehicleDynamicsWindow : BaseWindow
    {
        private Vector2 size = new Vector2(250, 200);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Reset Inertia Tensor"))
            {
                ResetInertiaTensor();
            }

            GUILayout.EndHorizontal();
        }

        private void ResetInertiaTensor()
        {
            // FindObjectsOfType returns only active objects, so disabled vehicles keep their
            // current tensor.
            foreach (var vehicle in FindObjectsOfType<VehiclePhysics.VehicleBase>())
            {
                vehicle.cachedRigidbody.ResetInertiaTensor();
            }
        }
    }
}
