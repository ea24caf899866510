/*
 * Animates an electric battery needle through a coroutine service keyed on this handler. Every
 * SetBatteryNeedle call cancels the previous motion and starts a new one toward the given value.
 * The HUD flag keepElectricBatteryAngleInBounds chooses between a rotation that normalises angles
 * with KeepAngleInBounds and one that uses the raw Unity angle. Unlike the econometer there is no
 * dead band, so every value is animated.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using VehicleDatabase;

namespace TellaDor.HUD
{
	public class ElectricBatteryHandler
	{
		private HDES_ElectricBattery _descriptor;
		private ICoroutineService _coroutineService;
		private UserVehicleHelper _userVehicleHelper;
		private NeedleHandler _needleHandler;
		
		public ElectricBatteryHandler
		(HDES_ElectricBattery descriptor, ICoroutineService coroutineService, UserVehicleHelper userVehicleHelper, NeedleHandler needleHandler)
		{
			_descriptor = descriptor;
			_coroutineService = coroutineService;
			_userVehicleHelper = userVehicleHelper;
			_needleHandler = needleHandler;
		}

		internal void SetInitialValues()
		{
			if (ObjectUtil.IsNotNull(_descriptor.batteryNeedle.Pivot))
			{
				// Moving the needle to 0 stops any earlier rotation, as every value does.
				SetBatteryNeedle(0);
			}
		}

		internal void SetBatteryNeedle(float value)
		{
			// Cancelling first means only the newest target is ever being chased.
			_coroutineService.StopAllCoroutines(this);
			if (_userVehicleHelper.HudData.keepElectricBatteryAngleInBounds)
			{
				_coroutineService.StartCoroutine(this, 
					SimulatedRotation(_descriptor.batteryNeedle, () => value));
				return;
			}
			_coroutineService.StartCoroutine(this, 
					SimulatedReverseRotation(_descriptor.batteryNeedle, () => value));
		}
		
		/// <summary>
		/// Each frame the gap shrinks by NeedleVelocity × Time.deltaTime of itself, with no final
		/// snap. The loop stops once the remaining gap is within 0.1 degree.
		/// </summary>
		private IEnumerator<float> SimulatedReverseRotation(
			AbstractHComponentDescriptor.Needle needle, System.Func<float> value)
		{
			float currentValue = needle.Pivot.localEulerAngles.z;
			float destinationValue = _needleHandler.CalculateRotation(needle,
				_needleHandler.CalculateNeedleValue(needle, value));
			while (System.Math.Abs(destinationValue - currentValue) > .1f)
			{
				destinationValue = _needleHandler.CalculateRotation(needle,
					_needleHandler.CalculateNeedleValue(needle, value));
				yield return CoroutineUtils.WaitForTheNextFrame();
				currentValue = Mathf.Lerp(currentValue, destinationValue,
					_needleHandler.NeedleVelocity * Time.deltaTime);
				_needleHandler.SetRotation(needle.Pivot, currentValue);
			}
		}

		/// <summary>
		/// Both the shown angle and the per-frame target pass through KeepAngleInBounds before they
		/// are compared, so the 0.1 degree stop test uses angles in the same range. Example: with a
		/// fraction of 0.1, a 30 degree gap becomes 27 after one frame.
		/// </summary>
		private IEnumerator<float> SimulatedRotation(
			AbstractHComponentDescriptor.Needle needle, System.Func<float> value)
		{
			float currentValue = _needleHandler.KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
			float destinationValue = _needleHandler.CalculateRotation(needle,
				_needleHandler.CalculateNeedleValue(needle, value));
			while (System.Math.Abs(destinationValue - currentValue) > .1f)
			{
				destinationValue = _needleHandler.KeepAngleInBounds(_needleHandler.CalculateRotation(needle,
					_needleHandler.CalculateNeedleValue(needle, value)));
				yield return CoroutineUtils.WaitForTheNextFrame();
				currentValue = _needleHandler.KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue,
					_needleHandler.NeedleVelocity * Time.deltaTime));
				_needleHandler.SetRotation(needle.Pivot, currentValue);
			}
		}
	}
}
