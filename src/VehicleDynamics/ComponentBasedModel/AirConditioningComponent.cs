/*
 * Holds the cabin air settings as plain values: four lever positions, an air switch and a fan
 * speed state. Setters only store what they are given, with no range checks or side effects, and
 * the getters return the stored values.
 */
using UnityEngine;

namespace VehicleDynamics.ComponentBasedModel
{
    public class AirConditioningComponent : BaseVehicleComponent, IAirConditioning
    {
        bool fanSpeed = false;
        public int fanSpeedValue;

        [SerializeField] private bool _airSwitch;
        [SerializeField] private float _airLever1;
        [SerializeField] private float _airLever2;
        [SerializeField] private float _airLever3;
        [SerializeField] private float _airLever4;

        public FanSpeedState FanSpeedState { get; private set; }

        public float AirLever1 => _airLever1;

        public float AirLever2 => _airLever2;

        public float AirLever3 => _airLever3;

        public float AirLever4 => _airLever4;

        public bool AirSwitch => _airSwitch;

        public int FanSpeed
        {
            get
            {
                return this.fanSpeedValue;
            }
        }

        public void SetAirLever1(float state)
        {
            _airLever1 = state;
        }

        public void SetAirLever2(float state)
        {
            _airLever2 = state;
        }

        public void SetAirLever3(float state)
        {
            _airLever3 = state;
        }

        public void SetAirLever4(float state)
        {
            _airLever4 = state;
        }

        public void SetAirSwitch(bool state)
        {
            _airSwitch = state;
        }

        public void SetFanSpeed(FanSpeedState fanSpeedInput)
        {
            this.FanSpeedState = fanSpeedInput;
            // FanSpeed returns this cast value; for example, a state whose underlying value is 2
            // makes FanSpeed return 2.
            this.fanSpeedValue = (int)FanSpeedState;
        }
    }
}
