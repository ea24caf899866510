using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// Turns a -1..1 input into a value between 0 and 1 that moves over time: full input covers the
    /// whole range in travelTime seconds. Delta is the change made by the last Update.
    /// </summary>
    [Serializable]
    public class InputControl
    {
        [SerializeField]
        [Tooltip("Seconds to go from 0 to 1 with full input")]
        private float travelTime = 5f;

        [SerializeField]
        [Range(0f, 1f)]
        private float initialValue;

        public float RawValue { get; private set; }

        public float Delta { get; private set; }

        public void Init()
        {
            RawValue = Mathf.Clamp01(initialValue);
            Delta = 0f;
        }

        public void Update(float input, float deltaTime)
        {
            float previous = RawValue;
            float rate = travelTime > 0f ? 1f / travelTime : float.MaxValue;
            RawValue = Mathf.Clamp01(RawValue + Mathf.Clamp(input, -1f, 1f) * rate * deltaTime);
            Delta = RawValue - previous;
        }

        public void ResetValues()
        {
            RawValue = 0f;
            Delta = 0f;
        }

        /// <summary>
        /// Editor defaults.
        /// </summary>
        public void Reset()
        {
            travelTime = 5f;
            initialValue = 0f;
            ResetValues();
        }
    }
}
