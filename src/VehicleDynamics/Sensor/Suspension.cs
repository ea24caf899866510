/*
 * Measures suspension stability as the mean rate of change of clamped compression across wheels,
 * where a lower value means a calmer suspension. This value feeds a filtered edge detector whose
 * condition is stability below minStability; its high and low events set isStable.
 * SetVehiclePhysics must run first to size the per-wheel history and build the detector. Until the
 * vehicle is initialized and every wheel has settled, stability is held at 1.
 */
using UnityEngine;
using NorvoVia;
using VehiclePhysics;

namespace VehicleDynamics.Sensor
{
    [System.Serializable]
    public class Suspension : ISensor, IVehiclePhysicsReliant
    {
        /// <summary>
        /// Holds one previous compression per wheel, indexed like wheelState.
        /// </summary>
        float[] lastSupensionCompression;

        VehicleBase vehicle;

        [HideInInspector]
        public bool isStable;
        [HideInInspector]
        public float stability = 1;
        [Range(0.01f, 0.25f)]
        public float minStability = 0.15f;
        [Range(0.1f, 2f)]
        public float minStabilityTime = 0.5f;

        FilteredSignalEdge suspensionCurveAnalysis;

        bool wheelsInitialized;

        public void Sample()
        {
            ComputeStability();
            suspensionCurveAnalysis.Update();
        }

        void ComputeStability()
        {
            if (!CheckVehicleReady())
            {
                stability = 1;
                return;
            }

            float total = 0;

            for (int i = 0; i < vehicle.wheelCount; ++i)
            {
                float stpos = vehicle.wheelState[i].suspensionCompression;
                stpos = Mathf.Clamp01(stpos);
                // The change is divided by the frame time to give a rate. For example, 0.40 to
                // 0.43 over 0.02 s gives 1.5.
                float diff = Mathf.Abs(stpos - lastSupensionCompression[i]);
                diff /= Time.deltaTime;
                total += diff;
                // The first sample after the wheels are ready compares against zeros, so it can
                // read high.
                lastSupensionCompression[i] = stpos;
            }

            stability = total / vehicle.wheelCount;
        }

        bool CheckVehicleReady()
        {
            if (!vehicle.initialized)
                return false;

            // Once every wheel has passed, the result is cached and the wheels are never checked
            // again.
            if (wheelsInitialized)
                return true;

            bool value = true;

            for (int i = 0; i < vehicle.wheelCount; ++i)
            {
                var ws = vehicle.wheelState[i];
                var suspComp = ws.suspensionCompression;
                var hidden = ws.wheelCol.hidden;
                suspComp = Mathf.Clamp01(suspComp);
                // A wheel passes if its compression exceeds 0.05, its radius is under 0.03, or it
                // is hidden. All wheels must pass.
                value &= (suspComp > 0.05f || ws.wheelCol.radius < 0.03f) | hidden;
            }

            wheelsInitialized = value;

            return value;
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
        {
            vehicle = v;

            lastSupensionCompression = new float[vehicle.wheelCount];

            // The lambda reads stability live at each detector update, and Sample updates the
            // detector after computing stability.
            suspensionCurveAnalysis = new FilteredSignalEdge(
                () => stability < minStability,
                minStabilityTime,
                0.2f);

            suspensionCurveAnalysis.OnHigh += () => { isStable = true; };
            suspensionCurveAnalysis.OnLow += () => { isStable = false; };
        }
    }
}
