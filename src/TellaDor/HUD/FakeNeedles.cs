/*
 * Moves three gauge needles (ammeter, brake pressure and diesel exhaust) by starting
 * SimulatedRotation coroutines on the shared coroutine service, each given its target as a
 * function. Targets are percentages of a needle's MinValue–MaxValue range from
 * CalculatePercentageValue, picked by ignition key state and engine state. A needle whose Pivot is
 * null is skipped everywhere. InitialState should run before IndicatorsAnimation, because it fills
 * the ammeter and exhaust targets, which stay 0 until then. Only the brake coroutine handle is
 * kept, so SetBrakeNeedle can stop its own previous rotation.
 */
using TellaDor.Services;
using static TellaDor.HUD.AbstractHComponentDescriptor;

namespace TellaDor.HUD
{
    public class FakeNeedles
    {
        private HDES_TP_FakeNeedles _descriptor;
        protected IInputService _inputService;
        protected ICoroutineService _coroutineService;

        private float AmmeterMidValue;
        private float DieselExhaustMidValue;
        private System.Collections.Generic.IEnumerator<float> _brakeRotation;

        public FakeNeedles(HDES_TP_FakeNeedles descriptor, IInputService inputService, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _inputService = inputService;
            _coroutineService = coroutineService;
        }

        /// <summary>
        /// Starts each present needle toward a raw value of 0, not its MinValue, and caches the
        /// ammeter target at 50% and the exhaust target at 85% of range.
        /// </summary>
        internal void InitialState(NeedleHandler needleHandler)
        {
            if (_descriptor.AmmeterNeedle.Pivot.IsNotNull())
            {
                _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AmmeterNeedle, () => { return 0; }));
                AmmeterMidValue = CalculatePercentageValue(_descriptor.AmmeterNeedle, 50f);
            }

            if (_descriptor.BrakePressureNeedle.Pivot.IsNotNull())
            {
                _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.BrakePressureNeedle, () => { return 0; }));
            }

            if (_descriptor.DieselExhaustNeedle.Pivot.IsNotNull())
            {
                _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.DieselExhaustNeedle, () => { return 0; }));
                DieselExhaustMidValue = CalculatePercentageValue(_descriptor.DieselExhaustNeedle, 85f);
            }
        }

        internal void SetBrakeNeedle(float value, bool isEngineRunning, NeedleHandler needleHandler)
        {
            if (_descriptor.BrakePressureNeedle.Pivot.IsNotNull() & isEngineRunning)
            {
                var needle = _descriptor.BrakePressureNeedle;
                // Maps the input linearly so that 0 lands at 5% and 1 at 75% of range; with
                // MinValue 0 and MaxValue 10, an input of 0.5 gives 0.5 × (7.5 − 0.5) + 0.5 = 4.
                value = value * (CalculatePercentageValue(needle, 75) - CalculatePercentageValue(needle, 5)) + CalculatePercentageValue(needle, 5);
                // Each call stops the rotation that the previous call started.
                if (_brakeRotation != null) _coroutineService.StopCoroutine(this, _brakeRotation);
                _brakeRotation = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.BrakePressureNeedle, () => { return value; }));
            }
            else if (_descriptor.BrakePressureNeedle.Pivot.IsNotNull() && !isEngineRunning)
            {
                // With the engine off the brake needle rests at 5% of its range, replacing any
                // rotation that the running branch started.
                if (_brakeRotation != null) _coroutineService.StopCoroutine(this, _brakeRotation);
                _brakeRotation = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.BrakePressureNeedle, () => { return CalculatePercentageValue(_descriptor.BrakePressureNeedle, 5); }));
            }
        }

        /// <summary>
        /// A key above 0 sends the ammeter, brake and exhaust needles to their running targets; key
        /// 0 with the engine off drops only the ammeter to 33%; key −1 resets through InitialState.
        /// Any other combination, such as key 0 with the engine running, changes nothing.
        /// </summary>
        internal void IndicatorsAnimation(int _keyState, bool isEngineRunning, NeedleHandler needleHandler)
        {
            if (_keyState > 0)
            {
                if (_descriptor.AmmeterNeedle.Pivot.IsNotNull())
                {
                    _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AmmeterNeedle, () => { return AmmeterMidValue; }));
                }

                if (_descriptor.BrakePressureNeedle.Pivot.IsNotNull())
                {
                    _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.BrakePressureNeedle, () => { return CalculatePercentageValue(_descriptor.BrakePressureNeedle, 5); }));
                }

                if (_descriptor.DieselExhaustNeedle.Pivot.IsNotNull())
                {
                    _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.DieselExhaustNeedle, () => { return DieselExhaustMidValue; }));
                }
            }
            else if (_keyState == 0 && !isEngineRunning)
            {
                if (_descriptor.AmmeterNeedle.Pivot.IsNotNull())
                {
                    _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AmmeterNeedle, () => { return CalculatePercentageValue(_descriptor.AmmeterNeedle, 33); }));
                }
            }
            else if (_keyState == -1)
            {
                InitialState(needleHandler);
            }
        }

        private float CalculatePercentageValue(Needle needle, float percentage)
        {
            if (percentage == 0)
            {
                return needle.MinValue;
            }
            else
            {
                // Dividing the range by 100/percentage takes that share of it: MinValue 20,
                // MaxValue 120 and 50% give divisor 2, so 100 / 2 + 20 = 70.
                float divisor = 1f / (percentage / 100f);
                return (float)((needle.MaxValue - needle.MinValue) / divisor) + needle.MinValue;
            }
        }
    }
}
