/*
 * Animates gauge needles with one coroutine per registered needle. Each coroutine reads a value
 * delegate every frame, clamps the value to the needle's range, maps it linearly to a Z rotation
 * and eases the pivot toward it. The delegate is typically a NeedleValueFor overload, which reads
 * the data bus or telemetry depending on which constructor built the handler. All coroutines are
 * owned by this instance, so UnRegisterNeedle or Close stops every one of them at once.
 */
using System;
using System.Collections.Generic;
using DIContainer;
using TellaDor.Services.Telemetry;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using static VehicleDynamics.SpeedSerializedSettings;

namespace TellaDor.HUD
{
    public class NeedleHandler
    {
        private IDataBusService _dataBusService;
        private ITelemetryService _telemetryService;
        private ICoroutineService _coroutineService;

        /// <summary>
        /// This lerp rate is used when a needle's own Velocity is 0. The per-frame factor is rate
        /// times deltaTime, so 5 at 0.02 s moves the needle 10% of the remaining gap.
        /// </summary>
        public float NeedleVelocity = 5f;

        /// <summary>
        /// Constructor for LT
        /// </summary>
        public NeedleHandler(float needleVelocity, IDataBusService dataBus, ICoroutineService coroutineService)
        {
            // Only the data bus is stored here, so only NeedleValueFor(DataBusKey) works on this
            // instance. The telemetry overload would dereference null.
            NeedleVelocity = needleVelocity;
            if(dataBus!=null)
            _dataBusService = dataBus;
            _coroutineService = coroutineService;
        }

        /// <summary>
        /// constructor for TP
        /// </summary>
        public NeedleHandler(float needleVelocity, ITelemetryService telemetryService, ICoroutineService coroutineService)
        {
            // Only telemetry is stored here, so only NeedleValueFor(TelemetryId) works on this
            // instance.
            NeedleVelocity = needleVelocity;
            if(telemetryService!=null)
            _telemetryService = telemetryService;
            _coroutineService = coroutineService;
        }

        public float NeedleValueFor(DataBusKey id)
        {
            if (_dataBusService.TryRead(id, out var data))
            {
                return (float)data.Value;
            }

            // A missing value reads as 0, which CalculateNeedleValue then clamps to MinValue.
            return 0;
        }

        public float NeedleValueFor(TelemetryId id)
        {
            if (_telemetryService.TryGetValue(id, out var value))
            {
                return value;
            }

            return 0;
        }

        public void RegisterNeedle(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            _coroutineService.StartCoroutine(this, SmoothRotation(needle, needleValue));
        }

        /// <summary>
        /// Works like RegisterNeedle but does not wrap angles into the -180..180 range.
        /// </summary>
        public void RegisterNeedleInBounds(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            _coroutineService.StartCoroutine(this, SmoothRotationInBounds(needle, needleValue));
        }

        /// <summary>
        /// Stops every needle this instance registered; there is no way to remove a single needle.
        /// </summary>
        public void UnRegisterNeedle()
        {
            _coroutineService.StopAllCoroutines(this);
        }

        public IEnumerator<float> SmoothRotation(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            // Unity reports localEulerAngles.z in the 0..360 range, so the start angle is wrapped
            // to match the wrapped destinations. Example: a pivot at -30 degrees reads back as 330
            // and becomes -30 again.
            var currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, needleValue));
            // This loop never ends on its own; only stopping this instance's coroutines ends it.
            while (true)
            {
                destinationValue = KeepAngleInBounds(CalculateRotation(needle, CalculateNeedleValue(needle, needleValue)));
                yield return CoroutineUtils.WaitForTheNextFrame();
                // Once the needle is within 0.1 degrees, it snaps to the target each frame instead
                // of easing.
                if (Math.Abs(destinationValue - currentValue) < .1f)
                {
                    SetRotation(needle.Pivot, destinationValue);
                }
                else
                {
                    currentValue = KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue, (needle.Velocity != 0.0f ? needle.Velocity : NeedleVelocity) * Time.deltaTime));
                    SetRotation(needle.Pivot, currentValue);
                }
            }
        }

        public IEnumerator<float> SmoothRotationInBounds(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            // No wrapping is applied: the raw 0..360 start angle and the unwrapped destination are
            // lerped directly.
            var currentValue = needle.Pivot.localEulerAngles.z;
            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, needleValue));
            while (true)
            {
                destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, needleValue));
                yield return CoroutineUtils.WaitForTheNextFrame();
                if (Math.Abs(destinationValue - currentValue) < .1f)
                {
                    SetRotation(needle.Pivot, destinationValue);
                }
                else
                {
                    currentValue = Mathf.Lerp(currentValue, destinationValue, (needle.Velocity != 0.0f ? needle.Velocity : NeedleVelocity) * Time.deltaTime);
                    SetRotation(needle.Pivot, currentValue);
                }
            }
        }

        /// <summary>
        /// Finishes once the needle is within 0.1 degrees of the target. It eases at NeedleVelocity
        /// and ignores needle.Velocity.
        /// </summary>
        protected IEnumerator<float> SmoothReverseRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            var currentValue = needle.Pivot.localEulerAngles.z;
            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));
            while (Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));
                yield return CoroutineUtils.WaitForTheNextFrame();
                if (Math.Abs(destinationValue - currentValue) < .1f)
                {
                    SetRotation(needle.Pivot, destinationValue);
                }
                else
                {
                    currentValue = Mathf.Lerp(currentValue, destinationValue, NeedleVelocity * Time.deltaTime);
                    SetRotation(needle.Pivot, currentValue);
                }
            }
        }

        public IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            var currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);

            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

            // Ends once the needle is within 0.1 degrees, with no final snap, so the pivot may
            // stop just short of the exact target.
            while (Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));
                yield return CoroutineUtils.WaitForTheNextFrame();
                currentValue = Mathf.Lerp(currentValue, destinationValue, (needle.Velocity != 0.0f ? needle.Velocity : NeedleVelocity) * Time.deltaTime);
                SetRotation(needle.Pivot, currentValue);
            }
        }

        /// <summary>
        /// Maps the value range linearly onto the rotation range. Example: MinValue 0, MaxValue 200
        /// and rotations from 120 to -120 give -1.2 degrees per unit, so a value of 50 maps to 60
        /// degrees. If MinValue equals MaxValue, the float division yields infinity or NaN.
        /// </summary>
        public float CalculateRotation(AbstractHComponentDescriptor.Needle needle, float value)
        {
            var currentValueDiff = (needle.MaxValueRotation - needle.MinValueRotation) / (needle.MaxValue - needle.MinValue);

            var realValueDiff = (value - needle.MinValue);
            return needle.MinValueRotation + currentValueDiff * realValueDiff;
        }
        /// <summary>
        /// Maps MinValue..0 onto MinValueRotation..0. Example: MinValue -50 and MinValueRotation 90
        /// give -1.8 degrees per unit, so -25 maps to 90 - 1.8 × 25 = 45.
        /// </summary>
        public float CalculateRotationElectricNegativeValues(AbstractHComponentDescriptor.Needle needle, float value)
        {
            var currentValueDiff = (0 - needle.MinValueRotation) / (0 - needle.MinValue);

            var realValueDiff = (value - needle.MinValue);
            return needle.MinValueRotation + currentValueDiff * realValueDiff;
        }

        /// <summary>
        /// Maps 0..MaxValue onto 0..MaxValueRotation. Example: MaxValue 100 and MaxValueRotation
        /// -90 map 50 to -45.
        /// </summary>
        public float CalculateRotationElectricPositiveValues(AbstractHComponentDescriptor.Needle needle, float value)
        {
            var currentValueDiff = (needle.MaxValueRotation - 0) / (needle.MaxValue);

            var realValueDiff = (value - 0);
            return 0 + currentValueDiff * realValueDiff;
        }

        public void SetRotation(Transform pivot, float rotation)
        {
            if (pivot)
            {
                // Writes a pure Z rotation, which resets any X or Y tilt on the pivot.
                pivot.localEulerAngles = Vector3.forward * rotation;
            }
        }

        /// <summary>
        /// If the value is above 180 or below -180 will be removed or added 360deg till reach cero or it gets to the right range.
        /// </summary>
        /// <param name="currentValue"></param>
        /// <returns></returns>
        public float KeepAngleInBounds(float currentValue)
        {
            // Example: 540 becomes 180 and -200 becomes 160, while exactly 180 or -180 is kept as
            // it is.
            for (; currentValue > 180f; currentValue -= 360f)
            {
            }

            for (; currentValue < -180f; currentValue += 360f)
            {
            }

            return currentValue;
        }

        public float CalculateNeedleValue(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            // Takes the absolute value before clamping, so -30 displays the same as 30.
            // CalculateElectricNeedleValue keeps the sign for ranges that go below zero.
            return Mathf.Clamp(Mathf.Abs(value()), needle.MinValue, needle.MaxValue);
        }

        public float CalculateElectricNeedleValue(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            return Mathf.Clamp(value(), needle.MinValue, needle.MaxValue);
        }

        /// <summary>
        /// Has the same effect as UnRegisterNeedle.
        /// </summary>
        public void Close()
        {
            _coroutineService.StopAllCoroutines(this);
        }
    }
}
