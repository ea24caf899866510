/*
 * Animates an electric econometer needle through a coroutine service keyed on this handler, so
 * StopAllCoroutines(this) cancels only this handler's motion. SetEconometerNeedle treats values in
 * [-1, 1] as zero and snaps the pivot to 0. Larger magnitudes start either a bounded-angle
 * rotation or a raw-angle one, chosen by the vehicle's HUD flag keepEconometerAngleInBounds.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using VehicleDatabase;

namespace TellaDor.HUD
{
	public class EconometerHandler
	{
		private HDES_ElectricEconometer _descriptor;
		private ICoroutineService _coroutineService;
		private UserVehicleHelper _userVehicleHelper;
		private NeedleHandler _needleHandler;
		
		public EconometerHandler
		(HDES_ElectricEconometer descriptor, ICoroutineService coroutineService, UserVehicleHelper userVehicleHelper, NeedleHandler needleHandler)
		{
			_descriptor = descriptor;
			_coroutineService = coroutineService;
			_userVehicleHelper = userVehicleHelper;
			_needleHandler = needleHandler;
		}

		/// <summary>
		/// Does nothing when the needle has no pivot.
		/// </summary>
		internal void SetInitialValues()
		{
			if (ObjectUtil.IsNotNull(_descriptor.econometerNeedle.Pivot))
			{
				_coroutineService.StopAllCoroutines(this);
				SetEconometerNeedle(0);
			}
		}

		internal void SetEconometerNeedle(float value)
		{
			_coroutineService.StopAllCoroutines(this);
			// Dead band: a value of 0.6 or -1 puts the needle straight at rotation 0 with no
			// animation, while 1.2 is animated.
			if (value <= 1 && value >= -1)
			{
				_needleHandler.SetRotation(_descriptor.econometerNeedle.Pivot, 0);
				return;
			}
			// Each call stops earlier motions before starting a new coroutine, so only one motion
			// runs at a time.
			if (_userVehicleHelper.HudData.keepEconometerAngleInBounds)
			{
				_coroutineService.StartCoroutine(this,
					SimulatedRotation(_descriptor.econometerNeedle, () => value));
				return;
			}
			_coroutineService.StartCoroutine(this,
				SimulatedReverseRotation(_descriptor.econometerNeedle, () => value));
		}

		/// <summary>
		/// Works on the pivot's z angle as Unity reports it, without KeepAngleInBounds. Each frame
		/// the gap closes by the fraction NeedleVelocity × Time.deltaTime. There is no final snap,
		/// so the loop ends once a lerp step lands within 0.1 degree.
		/// </summary>
		private IEnumerator<float> SimulatedReverseRotation(
			AbstractHComponentDescriptor.Needle needle, System.Func<float> value)
		{
			float currentValue = needle.Pivot.localEulerAngles.z;
			float destinationValue = _needleHandler.CalculateRotation(needle,
				_needleHandler.CalculateElectricNeedleValue(needle, value));
			while (System.Math.Abs(destinationValue - currentValue) > .1f)
			{
				destinationValue = _needleHandler.CalculateRotation(needle,
					_needleHandler.CalculateElectricNeedleValue(needle, value));
				yield return CoroutineUtils.WaitForTheNextFrame();
				currentValue = Mathf.Lerp(currentValue, destinationValue,
					_needleHandler.NeedleVelocity * Time.deltaTime);
				_needleHandler.SetRotation(needle.Pivot, currentValue);
			}
		}

		/// <summary>
		/// Negative and positive values use separate rotation mappings. A value of exactly 0
		/// matches neither branch and the coroutine ends at once, though SetEconometerNeedle never
		/// starts it for such values.
		/// </summary>
		private IEnumerator<float> SimulatedRotation(
			AbstractHComponentDescriptor.Needle needle, System.Func<float> value)
		{
			float currentValue, destinationValue;
			if (value.Invoke() < 0)
			{
				currentValue = _needleHandler.KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
				destinationValue = _needleHandler.CalculateRotationElectricNegativeValues(needle,
					_needleHandler.CalculateElectricNeedleValue(needle, value));
				while (System.Math.Abs(destinationValue - currentValue) > .1f)
				{
					destinationValue = _needleHandler.KeepAngleInBounds(
						_needleHandler.CalculateRotationElectricNegativeValues(needle,
							_needleHandler.CalculateElectricNeedleValue(needle, value)));
					yield return CoroutineUtils.WaitForTheNextFrame();
					currentValue = _needleHandler.KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue,
						_needleHandler.NeedleVelocity * Time.deltaTime));
					_needleHandler.SetRotation(needle.Pivot, currentValue);
				}
			}
			else if (value.Invoke() > 0)
			{
				// In this branch the roles of the names are swapped. destinationValue holds the
				// angle the needle shows and currentValue holds the target, and the lerp moves
				// destinationValue toward currentValue and writes it to the pivot.
				destinationValue = _needleHandler.KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
				currentValue = _needleHandler.CalculateRotationElectricPositiveValues(needle,
					_needleHandler.CalculateElectricNeedleValue(needle, value));
				while (System.Math.Abs(currentValue - destinationValue) > .1f)
				{
					currentValue = _needleHandler.KeepAngleInBounds(
						_needleHandler.CalculateRotationElectricPositiveValues(needle,
							_needleHandler.CalculateElectricNeedleValue(needle, value)));
					yield return CoroutineUtils.WaitForTheNextFrame();
					// Example: with a lerp fraction of 0.05, a shown angle of 10 and a target of
					// 50 gives 12 this frame.
					destinationValue =_needleHandler.KeepAngleInBounds(Mathf.Lerp(destinationValue, currentValue,
						_needleHandler.NeedleVelocity * Time.deltaTime));
					_needleHandler.SetRotation(needle.Pivot, destinationValue);
				}
			}
		}
	}
}
