/*
 * Drives four analog gauge needles on an EX5500 panel: cooling liquid, oil pressure, oil
 * temperature and hydraulic. Each needle is a coroutine that eases the pivot's z rotation toward a
 * value function read again every frame. DisplayIndications swaps between an ON and an OFF image
 * set. ForceDisplayIndicators and NeedlesAnimation, the FillRate handler, stop the stored needle
 * coroutines before starting new ones that either track live values or return to the minimum.
 * Breakdown writes set per-failure flags and push the affected needle to 0 or 1, and the tracking
 * lambdas started by ForceDisplayIndicators(true) read those flags every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.HUD
{
	public class EX5500NeedleHandler : MSPIndicatorsHandler
	{
		private HDES_EX5500_Needles                   _descIndicators;
		/// <summary>
		/// Holds every needle enumerator started through RegisterNeedle or MoveNeedleToValue so
		/// that StopNeedleCoroutines can stop them as a group.
		/// </summary>
		private List<System.Collections.IEnumerator>  NeedleCoroutines              = new List<System.Collections.IEnumerator>();
		/// <summary>
		/// Base lerp rate: each frame a needle covers this times Time.deltaTime times its own speed
		/// factor of the remaining angle.
		/// </summary>
		private float                                 _needleVelocity               = 1.5f;
		private float                                 _coolLiqNeedleSpeed;
		private float                                 _oilPressureNeedleSpeed;
		private float                                 _oilTemperatureNeedleSpeed;
		private float                                 _fakeOilHydraPressureSpeed;
		private bool                                  _isLowMotorOilPreassureFailure;
		private bool                                  _isHighHydraulicOilTemperatureFailure;
		private bool                                  _isHighCoolingLiquidTemperatureFailure;
		private bool                                  _isMissingCoolingLiquidTemperatureFeedbackFailure;
		private bool                                  _isHighMotorOilTemperatureFailure;

		public override void Awake()
		{
			// Each needle gets its own speed factor in [0.85, 1], so the four needles travel at
			// slightly different rates rather than in lockstep.
			_coolLiqNeedleSpeed = UnityEngine.Random.Range(.85f, 1);
			_oilPressureNeedleSpeed = UnityEngine.Random.Range(.85f, 1);
			_oilTemperatureNeedleSpeed = UnityEngine.Random.Range(.85f, 1);
			_fakeOilHydraPressureSpeed = UnityEngine.Random.Range(.85f, 1);
		}

		/// <summary>
		/// _descIndicators is assigned first because every later step reads it. All eight pivots
		/// are then parked at their minimum rotation. ForceDisplayIndicators(false) then shows the
		/// OFF images and starts the ON needles easing to MinValue.
		/// </summary>
		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descIndicators = GetComponent<HDES_EX5500_Needles>();
			base.InitializeComponent(screen, descriptor);
			SetRotation(_descIndicators.coolingLiqNeedleON.Pivot, _descIndicators.coolingLiqNeedleON.MinValueRotation);
			SetRotation(_descIndicators.oilPressureNeedleON.Pivot, _descIndicators.oilPressureNeedleON.MinValueRotation);
			SetRotation(_descIndicators.oilTempNeedleON.Pivot, _descIndicators.oilTempNeedleON.MinValueRotation);
			SetRotation(_descIndicators.oilHydraPressureNeeldleON.Pivot, _descIndicators.oilHydraPressureNeeldleON.MinValueRotation);
			SetRotation(_descIndicators.coolingLiqNeedleOFF.Pivot, _descIndicators.coolingLiqNeedleOFF.MinValueRotation);
			SetRotation(_descIndicators.oilPressureNeedleOFF.Pivot, _descIndicators.oilPressureNeedleOFF.MinValueRotation);
			SetRotation(_descIndicators.oilTempNeedleOFF.Pivot, _descIndicators.oilTempNeedleOFF.MinValueRotation);
			SetRotation(_descIndicators.oilHydraPressureNeeldleOFF.Pivot, _descIndicators.oilHydraPressureNeeldleOFF.MinValueRotation);
			ForceDisplayIndicators(false);
			Initialized = true;
		}

		protected override void SubscribeToBus()
		{
			base.SubscribeToBus();
			// FillRate triggers only on a changed value, while Breakdown fires on every write, so
			// a repeated breakdown report is handled again.
			databus.SubscribeOnChangeValue(DataBusKey.FillRate, NeedlesAnimation);
			databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
		}

		protected override void UnsubscribeToBus()
		{
			base.UnsubscribeToBus();
			databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, NeedlesAnimation);
			databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
		}

		/// <summary>
		/// A state of true shows the OFF image set and hides the ON set, and false does the
		/// reverse, so exactly one set is visible.
		/// </summary>
		protected override void DisplayIndications(bool state)
		{
			SetActive(_descIndicators.coolingLiqNeedleImageON, !state);
			SetActive(_descIndicators.oilPressureNeedleImageON, !state);
			SetActive(_descIndicators.oilTempNeedleImageON, !state);
			SetActive(_descIndicators.oilHydraPressureNeeldleImageON, !state);
			SetActive(_descIndicators.coolingLiqNeedleImageOFF, state);
			SetActive(_descIndicators.oilPressureNeedleImageOFF, state);
			SetActive(_descIndicators.oilTempNeedleImageOFF, state);
			SetActive(_descIndicators.oilHydraPressureNeeldleImageOFF, state);
		}

		/// <summary>
		/// High temperature wins over missing feedback, so with both failures active the value is
		/// 1. Missing feedback alone gives 0, and with neither failure the simulated temperature is
		/// used.
		/// </summary>
		private float coolLiqTemp()
		{
			return _isHighCoolingLiquidTemperatureFailure || _isMissingCoolingLiquidTemperatureFeedbackFailure ?
			       _isHighCoolingLiquidTemperatureFailure ? 1 : 0  : _fakeCoolingLiquidTemperature;
		}

		protected override void ForceDisplayIndicators(bool state)
		{
			// Inverted so that forcing the indicators on shows the ON images.
			DisplayIndications(!state);

			if (state)
			{
				StopNeedleCoroutines();
				// SmoothRotationToValue evaluates these lambdas every frame, so a failure flag
				// changed later redirects these running needles without restarting them.
				RegisterNeedle(_descIndicators.coolingLiqNeedleON, () => coolLiqTemp(), _coolLiqNeedleSpeed);
				RegisterNeedle(_descIndicators.oilPressureNeedleON, () => _isLowMotorOilPreassureFailure ? 0 : _fakeOilPressure, _oilPressureNeedleSpeed);
				RegisterNeedle(_descIndicators.oilTempNeedleON, () =>_isHighMotorOilTemperatureFailure ? 1 : _fakeOilTempereature, _oilTemperatureNeedleSpeed);
				RegisterNeedle(_descIndicators.oilHydraPressureNeeldleON, () => _isHighHydraulicOilTemperatureFailure ? 1 : _fakeOilHydraPressure, _fakeOilHydraPressureSpeed);
			}
			else
			{
				StopNeedleCoroutines();
				MoveNeedleToValue(_descIndicators.coolingLiqNeedleON, () =>_descIndicators.coolingLiqNeedleON.MinValue, _coolLiqNeedleSpeed);
				MoveNeedleToValue(_descIndicators.oilPressureNeedleON, () => _descIndicators.oilPressureNeedleON.MinValue, _oilPressureNeedleSpeed);
				MoveNeedleToValue(_descIndicators.oilTempNeedleON, () =>_descIndicators.oilTempNeedleON.MinValue, _oilTemperatureNeedleSpeed);
				MoveNeedleToValue(_descIndicators.oilHydraPressureNeeldleON, () =>_descIndicators.oilHydraPressureNeeldleON.MinValue, _fakeOilHydraPressureSpeed);
			}
		}

		/// <summary>
		/// Runs on each FillRate change. With the key at 0 and the engine stopped, the needles
		/// track the raw simulated values with no failure overrides. With the key at -1 they return
		/// to their minimum. Any other key state leaves the running coroutines as they are.
		/// </summary>
		private void NeedlesAnimation(DataBusObject dataBusObject)
		{
			if (_keyState == 0 && !_isEngineRunning)
			{
				StopNeedleCoroutines();
				RegisterNeedle(_descIndicators.coolingLiqNeedleON, () => _fakeCoolingLiquidTemperature, _coolLiqNeedleSpeed);
				RegisterNeedle(_descIndicators.oilPressureNeedleON, () => _fakeOilPressure, _oilPressureNeedleSpeed);
				RegisterNeedle(_descIndicators.oilTempNeedleON, () => _fakeOilTempereature, _oilTemperatureNeedleSpeed);
				RegisterNeedle(_descIndicators.oilHydraPressureNeeldleON, () => _fakeOilHydraPressure, _fakeOilHydraPressureSpeed);
			}
			else if (_keyState == -1)
			{
				StopNeedleCoroutines();
				MoveNeedleToValue(_descIndicators.coolingLiqNeedleON, () =>_descIndicators.coolingLiqNeedleON.MinValue,  _coolLiqNeedleSpeed);
				MoveNeedleToValue(_descIndicators.oilPressureNeedleON, () => _descIndicators.oilPressureNeedleON.MinValue, _oilPressureNeedleSpeed);
				MoveNeedleToValue(_descIndicators.oilTempNeedleON, () => _descIndicators.oilTempNeedleON.MinValue, _oilTemperatureNeedleSpeed);
				MoveNeedleToValue(_descIndicators.oilHydraPressureNeeldleON, () =>_descIndicators.oilHydraPressureNeeldleON.MinValue, _fakeOilHydraPressureSpeed);
			}
		}

		private void RegisterNeedle(AbstractHComponentDescriptor.Needle needle, System.Func<float> needleValue, float needleSpeed)
		{
			var rotation = SmoothRotationToValue(needle, needleValue, needleSpeed);
			NeedleCoroutines.Add(rotation);
			StartCoroutine(rotation);
		}

		private void MoveNeedleToValue(AbstractHComponentDescriptor.Needle needle, System.Func<float> needleValue, float needleSpeed)
		{
			var rotation = SmoothRotationToValue(needle, needleValue, needleSpeed);
			NeedleCoroutines.Add(rotation);
			StartCoroutine(rotation);
		}

		/// <summary>
		/// StopCoroutine needs the same enumerator instance that was passed to StartCoroutine,
		/// which is why the list keeps them.
		/// </summary>
		private void StopNeedleCoroutines()
		{
			foreach (var needleCoroutine in NeedleCoroutines)
				StopCoroutine(needleCoroutine);
		}

		/// <summary>
		/// The target is recomputed from needleValue on each loop pass, so the needle follows a
		/// moving value. After each frame the angle either snaps to the target when within 0.1
		/// degree, which ends the loop, or lerps toward it. Example: with Time.deltaTime 0.02 and
		/// needleSpeed 0.9 the fraction is 1.5 × 0.02 × 0.9 = 0.027, so a 100 degree gap shrinks by
		/// 2.7 degrees that frame.
		/// </summary>
		protected System.Collections.IEnumerator SmoothRotationToValue(AbstractHComponentDescriptor.Needle needle, System.Func<float> needleValue, float needleSpeed)
		{
			// KeepAngleInBounds keeps the shown angle in the same range as the targets computed in
			// the loop, so the 0.1 degree test compares like with like.
			var currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
			var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, needleValue));

			while (System.Math.Abs(destinationValue - currentValue) > .1f)
			{
				destinationValue = KeepAngleInBounds(CalculateRotation(needle, CalculateNeedleValue(needle, needleValue)));
				yield return null;

				if (System.Math.Abs(destinationValue - currentValue) < .1f)
				{
					SetRotation(needle.Pivot, destinationValue);
				}
				else
				{
					currentValue = KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue, _needleVelocity * Time.deltaTime * needleSpeed));
					SetRotation(needle.Pivot, currentValue);
				}
			}
		}

		private void OnVehicleBreakdown(DataBusObject dataBusObject)
		{
			// Any bus value that is not a Breakdown is ignored.
			if (dataBusObject.Value is VehicleDynamics.Breakdown.Breakdown)
			{
				// IsBrokenDown sets the direction for whichever failure Id matches. True drives
				// the needle to a fixed 0 or 1, and false sends it back to the simulated reading.
				bool activeFailure = (dataBusObject.Value as VehicleDynamics.Breakdown.Breakdown).IsBrokenDown;
				// Low Motor Oil Pressure
				if((dataBusObject.Value as VehicleDynamics.Breakdown.Breakdown).Id == VehicleDynamics.Breakdown.Id.LowMotorOilPreassure)
				{
					if (activeFailure) MoveNeedleToValue(_descIndicators.oilPressureNeedleON, () =>  0f, _oilPressureNeedleSpeed);
					if (!activeFailure) MoveNeedleToValue(_descIndicators.oilPressureNeedleON, () =>  _fakeOilPressure, _oilPressureNeedleSpeed);
					// The stored flag is what the ForceDisplayIndicators(true) lambda checks each
					// frame, so that needle keeps reading 0 for as long as the failure lasts.
					_isLowMotorOilPreassureFailure = activeFailure;
				}
				// High Hydraulic Oil Temperature
				if((dataBusObject.Value as VehicleDynamics.Breakdown.Breakdown).Id == VehicleDynamics.Breakdown.Id.HighHydraulicOilTemperature)
				{
					if (activeFailure) MoveNeedleToValue(_descIndicators.oilHydraPressureNeeldleON, () =>  1f, _fakeOilHydraPressureSpeed);
					if (!activeFailure) MoveNeedleToValue(_descIndicators.oilHydraPressureNeeldleON, () =>  _fakeOilHydraPressure, _fakeOilHydraPressureSpeed);
					_isHighHydraulicOilTemperatureFailure = activeFailure;
				}
				// High Cooling Liquid Temperature
				if ((dataBusObject.Value as VehicleDynamics.Breakdown.Breakdown).Id == VehicleDynamics.Breakdown.Id.HighCoolingLiquidTemperature)
				{
					if (activeFailure) MoveNeedleToValue(_descIndicators.coolingLiqNeedleON, () =>  1f, _coolLiqNeedleSpeed);
					if (!activeFailure) MoveNeedleToValue(_descIndicators.coolingLiqNeedleON, () =>  _fakeCoolingLiquidTemperature, _coolLiqNeedleSpeed);
					_isHighCoolingLiquidTemperatureFailure = activeFailure;
				}
				// Missing Cooling Liquid Temperature Feedback
				if ((dataBusObject.Value as VehicleDynamics.Breakdown.Breakdown).Id == VehicleDynamics.Breakdown.Id.MissingCoolingLiquidTemperatureFeedback)
				{
					if (activeFailure) MoveNeedleToValue(_descIndicators.coolingLiqNeedleON, () =>  0f, _coolLiqNeedleSpeed);
					if (!activeFailure) MoveNeedleToValue(_descIndicators.coolingLiqNeedleON, () =>  _fakeCoolingLiquidTemperature, _coolLiqNeedleSpeed);
					_isMissingCoolingLiquidTemperatureFeedbackFailure = activeFailure;
				}
				// High Motor Oil Temperature
				if ((dataBusObject.Value as VehicleDynamics.Breakdown.Breakdown).Id == VehicleDynamics.Breakdown.Id.HighMotorOilTemperature)
				{
					if (activeFailure) MoveNeedleToValue(_descIndicators.oilTempNeedleON, () =>  1f, _oilTemperatureNeedleSpeed);
					if (!activeFailure) MoveNeedleToValue(_descIndicators.oilTempNeedleON, () =>  _fakeOilTempereature, _oilTemperatureNeedleSpeed);
					_isHighMotorOilTemperatureFailure = activeFailure;
				}
			}
		}
	}
}
