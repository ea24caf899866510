/*
 * Remaps a raw axis through a threshold window and a bias curve, then stores the result.
 */
using NorvoVia;
using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class ThresholdAxisInput : AxisInput
    {
        public float minThreshold = 0f;
        public float maxThreshold = 1f;
        public float bias = 0.5f;

        public override void FixedUpdate()
        {
            float input = inputService.GetAxis(inputActionId);
            input = GetValue(input);
            // The remapped value is converted with Float2ODBII before SetValue stores it under
            // axisId.
            int state = Utils.Float2ODBII(input);
            SetValue(axisId, state);
        }

        public float GetValue(float raw)
        {
            // InverseLerp clamps to 0–1. For example, min 0.2, max 0.8 and raw 0.5 give 0.5. Equal
            // thresholds give 0.
            float rawInverseLerp = Mathf.InverseLerp(minThreshold, maxThreshold, raw);
            float smoothedValue = BiasedRatio.BiasedLerpRaw(rawInverseLerp, bias);

            return smoothedValue;
        }
    }
}
