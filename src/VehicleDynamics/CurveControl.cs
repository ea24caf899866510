using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// Maps a 0..1 control value through a curve into the value a part uses (a distance, an angle).
    /// </summary>
    [Serializable]
    public class CurveControl
    {
        [SerializeField]
        private AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        public float RawValue { get; private set; }

        public void Update(float controlValue)
        {
            RawValue = curve != null ? curve.Evaluate(controlValue) : controlValue;
        }

        /// <summary>
        /// Editor defaults: the value follows the control one to one.
        /// </summary>
        public void Reset()
        {
            curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            RawValue = 0f;
        }
    }
}
