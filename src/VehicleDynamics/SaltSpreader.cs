/*
 * Holds salt-spreader state as a serializable plain class. Input is normalized to 0..1 over the
 * configured range, and while on, SpreadRate = Input·maxSpread is fed into a quadrature each
 * frame. Init must be called first because it creates the integral.
 */
using System.ComponentModel;
using UnityEngine;

namespace VehicleDynamics
{
    [System.Serializable]
    public class SaltSpreader : ISaltSpreader
    {
        [SerializeField]
        private float maxSpread;
        [SerializeField]
        private float maxSpreadInput;
        [SerializeField]
        private float minSpreadInput;
        private TrapezoidalQuadrature integral;

        [DefaultValue(0.0f)]
        public float Input { get; private set; }
        [DefaultValue(false)]
        public bool IsOn { get; private set; }
        [DefaultValue(0.0f)]
        public float SpreadRate { get; private set; }
        [DefaultValue(0.0f)]
        public float SpreadAccumulated { get; private set; }

        public event System.Action OnChangeSaltSpreaderStatus;

        public void Init()
        {
            integral = new TrapezoidalQuadrature();
        }

        public void SetOn(bool isOn)
        {
            // Repeated calls with the same value raise no event.
            if (isOn == IsOn)
                return;

            IsOn = isOn;
            if (OnChangeSaltSpreaderStatus != null)
            {
                OnChangeSaltSpreaderStatus();
            }
        }

        public void UpdateSaltPreader()
        {
            SpreadRate = IsOn ? Input * maxSpread : 0f;
            integral.Update(SpreadRate, Time.deltaTime);
            SpreadAccumulated = integral.SumArea;
        }
        public void SetSaltSpreaderInput(float input)
        {
            // InverseLerp clamps. With min 0.2 and max 1, an input of 0.6 gives 0.5, and anything
            // at or below 0.2 gives 0.
            Input = Mathf.InverseLerp(minSpreadInput, maxSpreadInput, input);
        }
    }
}
