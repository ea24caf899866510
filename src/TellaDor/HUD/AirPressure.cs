/*
 * Moves the main and secondary air-pressure needles through coroutines on the shared coroutine
 * service, all owned by this instance. Each call first stops every coroutine this object owns,
 * then starts one SimulatedRotation per needle that has a pivot, so a needle without a pivot is
 * skipped. SetInitialValues sends both needles to zero, while SetAirPressureNeedles adds each
 * needle's own descriptor offset to the given value.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    using TellaDor.Services;

    public class AirPressure
    {
        HDES_TP_AirPressure _descriptor;
        protected ICoroutineService _coroutineService;

        public AirPressure(HDES_TP_AirPressure descriptor, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
        }

        internal void SetInitialValues(NeedleHandler needleHandler)
        {
            // Stopping first keeps an earlier rotation from fighting the return to zero.
            _coroutineService.StopAllCoroutines(this);
            if (ObjectUtil.IsNotNull(_descriptor.AirPressureMainNeedle.Pivot))
            {
                _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AirPressureMainNeedle, () => { return 0; }));
            }
            if (ObjectUtil.IsNotNull(_descriptor.AirPressureSecondaryNeedle.Pivot))
            {
                _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AirPressureSecondaryNeedle, () => { return 0; }));
            }
        }

        internal void SetAirPressureNeedles(NeedleHandler needleHandler, float value)
        {
            // Earlier motions are stopped first, so only the latest value drives the needles.
            _coroutineService.StopAllCoroutines(this);
            if (ObjectUtil.IsNotNull(_descriptor.AirPressureMainNeedle.Pivot))
            {
                // The lambda captures value, so with value 6 and MainNeedleOffset 0.5 the needle
                // targets 6.5.
                _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AirPressureMainNeedle, () => { return value + _descriptor.MainNeedleOffset; }));
            }
            if (ObjectUtil.IsNotNull(_descriptor.AirPressureSecondaryNeedle.Pivot))
            {
                _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AirPressureSecondaryNeedle, () => { return value + _descriptor.SecondaryNeedleOffset; }));
            }
        }
    }
}
