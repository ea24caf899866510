/*
 * Eases the fuel and engine-temperature needle pivots toward target values. Each setter stores the
 * newest target in a field and starts a rotation only when that needle's busy flag is clear. The
 * rotation reads the target through a closure on every step, so further calls just retarget it.
 * RunTracked wraps the rotation and clears the busy flag when it ends, which lets the next call
 * start a new one. Both rotation loops get angles from NeedleHandler and stop once they are within
 * 0.1 of the target.
 */
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;
using VehicleDatabase;

namespace TellaDor.HUD
{
    /// <summary>
    /// Drives the fuel and engine temperature needles through one coroutine per needle on the shared
    /// coroutine service.
    /// </summary>
    public class GasolineHandler
    {
		HDES_TP_Gasoline _descriptor;
		ICoroutineService _coroutineService;
		UserVehicleHelper _userVehicleHelper;
		NeedleHandler _needleHandler;
		/// <summary>
		/// Latest fuel target and whether a fuel coroutine is live; the temperature pair below
		/// works the same way. The flag is set just before a start and cleared only by RunTracked.
		/// </summary>
		float _fuelValue;
		bool _fuelAnimating;
		float _temperatureValue;
		bool _temperatureAnimating;
		public GasolineHandler(
			HDES_TP_Gasoline descriptor,
		    ICoroutineService coroutineService,
			UserVehicleHelper userVehicleHelper,
			NeedleHandler needleHandler)
        {
			_descriptor = descriptor;
			_coroutineService = coroutineService;
			_userVehicleHelper = userVehicleHelper;
			_needleHandler = needleHandler;
		}
		
        internal void SetInitialValues()
        {
			// Needles without a pivot are skipped; a target of 0 starts a rotation toward the
			// angle NeedleHandler gives for 0.
			if(ObjectUtil.IsNotNull(_descriptor.FuelNeedle.Pivot))
				SetFuelNeedle(0f);

			if (ObjectUtil.IsNotNull(_descriptor.EngineTemperatureNeedle.Pivot))
                SetEngineTemperatureNeedle(0f);
        }
        /// <summary>
        /// The vehicle's HUD data decides which rotation path is used. A coroutine is started only
        /// when none is running for the needle; a running one follows the latest value.
        /// </summary>
        internal void SetEngineTemperatureNeedle(float value)
        {
            _temperatureValue = value;
            if (_temperatureAnimating)
                return;
            _temperatureAnimating = true;
            // keepHeatAngleInBounds selects SimulatedRotation, which passes every angle through
            // KeepAngleInBounds; otherwise SimulatedReverseRotation works on the raw angles.
            if (_userVehicleHelper.HudData.keepHeatAngleInBounds)
                _coroutineService.StartCoroutine(
					this, 
					RunTracked(SimulatedRotation(
						_descriptor.EngineTemperatureNeedle,
						() => _temperatureValue), () => _temperatureAnimating = false));
            else
                _coroutineService.StartCoroutine(
					this, 
					RunTracked(SimulatedReverseRotation(
						_descriptor.EngineTemperatureNeedle,
						() => _temperatureValue), () => _temperatureAnimating = false));
		}

        /// <summary>
        /// Same flow as the temperature needle, using _fuelValue, _fuelAnimating and
        /// keepGasolineAngleInBounds.
        /// </summary>
        internal void SetFuelNeedle(float value)
        {
            _fuelValue = value;
            if (_fuelAnimating)
                return;
            _fuelAnimating = true;
            if (_userVehicleHelper.HudData.keepGasolineAngleInBounds)
                _coroutineService.StartCoroutine(
					this, 
					RunTracked(SimulatedRotation(
						_descriptor.FuelNeedle,
						() => _fuelValue), () => _fuelAnimating = false));
            else
                _coroutineService.StartCoroutine(
					this, 
					RunTracked(SimulatedReverseRotation(
						_descriptor.FuelNeedle,
						() => _fuelValue), () => _fuelAnimating = false));
        }

		/// <summary>
		/// Yields each value of routine unchanged. The finally block runs when routine finishes and
		/// also if this enumerator is disposed early, so onEnd resets the busy flag in both cases.
		/// </summary>
		IEnumerator<float> RunTracked(IEnumerator<float> routine, System.Action onEnd)
		{
			try
			{
				while (routine.MoveNext())
					yield return routine.Current;
			}
			finally
			{
				onEnd();
			}
		}

		IEnumerator<float> SimulatedReverseRotation(AbstractHComponentDescriptor.Needle needle, System.Func<float> value)
        {
            // Starts from the pivot's current z angle, so a retargeted needle continues from where
            // it stands.
            float currentValue = needle.Pivot.localEulerAngles.z;
            float destinationValue = _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));

            // The loop ends within 0.1 of the target; if the needle is already there, it yields
            // nothing and the coroutine ends at once.
            while (System.Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                // Recomputed before each wait, so a newer stored value redirects the needle
                // mid-move.
                destinationValue = _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));
                yield return CoroutineUtils.WaitForTheNextFrame();
                // Lerp covers a fraction NeedleVelocity * deltaTime of the remaining gap, clamped
                // to 0..1. With a fraction of 0.1, a move from 0 toward 90 gives 9, then 17.1,
                // then 24.39, slowing as it nears the target.
                currentValue = Mathf.Lerp(currentValue, destinationValue, _needleHandler.NeedleVelocity * Time.deltaTime);
                _needleHandler.SetRotation(needle.Pivot, currentValue);
            }
        }

        IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle, System.Func<float> value)
        {
            // Same easing as SimulatedReverseRotation, but the start angle, the recomputed target
            // and each step pass through KeepAngleInBounds, so the gap is measured between bounded
            // angles.
            float currentValue = _needleHandler.KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            float destinationValue = _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));

            while (System.Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = _needleHandler.KeepAngleInBounds(_needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value)));
                yield return CoroutineUtils.WaitForTheNextFrame();
                currentValue = _needleHandler.KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue, _needleHandler.NeedleVelocity * Time.deltaTime));
                _needleHandler.SetRotation(needle.Pivot, currentValue);
            }
        }
    }
}
