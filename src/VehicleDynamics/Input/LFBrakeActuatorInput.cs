/*
 * Computes service and parking brake demands from the pedals, the dead-man button, the throttle
 * and the emergency stop. The service brake takes the strongest of the pedal and fixed levels for
 * dead-man, idle throttle and emergency stop. The automatic parking brake starts engaged and is
 * released once the throttle exceeds 0.3 while dead-man is not held. Pressing dead-man starts a
 * single two-second check.
 */
using System;
using System.Collections.Generic;
using Rewired;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class LFBrakeActuatorInput : VehicleComponentInput<IVehicleBrakes>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int BrakeAxis;

		[ActionIdProperty(typeof(RewiredActions))]
		public int HandBrakeAxis = 29;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int DeadMan = 450;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int Throttle = 26;

		[ActionIdProperty(typeof(RewiredActions))]
		public int EmergencyStopInputAction = 452;
		
		[Inject] private ICoroutineService _coroutineService;
		private bool _automaticHandBrakeOn = true;
		private bool _deadmanAxis;
		private bool _checkingAutoHandBrake;
		
		public override void Init(IVehicle v, IInputService input)
		{
			base.Init(v, input);
			_automaticHandBrakeOn = true;
		}

		public override void Update()
		{
			if (!isReady || !_coroutineService.IsServiceReady)
				return;
			
			float defaultBrakeAxis = inputService.GetAxis(BrakeAxis);
			float handBrakeAxis = inputService.GetAxis(HandBrakeAxis);
			_deadmanAxis = inputService.GetButton(DeadMan); 
			bool emergencyStopAxis = inputService.GetButton(EmergencyStopInputAction);
			
			float throttle = inputService.GetAxis(Throttle);
			
			if (_deadmanAxis)
			{
				if (!_checkingAutoHandBrake)
				{
					_coroutineService.StartCoroutine(this, EnableAutomaticHandBrake());
					_checkingAutoHandBrake = true;
				}
			}
			else if( throttle > 0.3f)
			{
				_automaticHandBrakeOn = false;
			}
			
			// For example, pedal 0.2 with dead-man held and throttle 0 gives max(0.2, 0.5, 0.3, 0)
			// = 0.5; an emergency stop raises the brake to at least 1.
			var deadMan = _deadmanAxis ? 0.5f : 0f;
			var idle = Math.Abs(throttle) < 0.05f ? 0.3f : 0f;
			var emergencyStop = emergencyStopAxis ? 1.0f : 0f;
			component.NormalizedHandBrakeTorque = handBrakeAxis;
			component.NormalizedBrakeTorque = Mathf.Max(defaultBrakeAxis, deadMan, idle, emergencyStop);
			component.HandBrakeEngaged = handBrakeAxis > 0.0f || _automaticHandBrakeOn;
		}

		private IEnumerator<float> EnableAutomaticHandBrake()
		{
			// After two seconds the automatic parking brake is set if dead-man is still held, and
			// it is never cleared here; clearing the flag lets the next press start a new check.
			yield return CoroutineUtils.WaitForSeconds(2.0f);
			_automaticHandBrakeOn = _deadmanAxis || _automaticHandBrakeOn;
			_checkingAutoHandBrake = false;
		}

		public override void Dispose()
		{
			base.Dispose();
			_coroutineService.StopCoroutine(this, EnableAutomaticHandBrake());
		}
	}
}
