/*
 * Drives the automatic tyre inflation panel LEDs from data bus change events, and every light goes
 * through an AutomaticInflationHandler built from the descriptor. Pressure buttons, load and
 * stand-by act only while the engine runs. Speed and burst values are stored on every event, but
 * they light LEDs only while the system is on. Unity coroutines make the blink patterns, and three
 * bool flags record which warning loops are running so a repeated event does not start a second
 * copy. ResetSpeedandBurstLeds stops all coroutines at once, so it must also clear those flags,
 * because stopped loops never reach their own reset code.
 */
namespace TellaDor.HUD {
	using TellaDor.Services;
	using System.Collections;
	using UnityEngine;
	using Zenject;

	public class HCOM_LMVAutomaticInflation : GenericPanelHandler {
		private HDES_LMVAutomaticInflation _descriptor;
		
		private AutomaticInflationHandler _automaticInflationHandler;

		/// <summary>
		/// The descriptor is cast to HDES_LMVAutomaticInflation, and any other type makes the cast
		/// throw. Initialized is set at once if the vehicle service is ready; otherwise it is set
		/// when the service reports ready.
		/// </summary>
		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
			base.InitializeComponent(screen, descriptor);
			_descriptor = (HDES_LMVAutomaticInflation)descriptor;

			_automaticInflationHandler = new AutomaticInflationHandler(_descriptor);

            if (vehicleService.IsServiceReady)
            {
                Initialized = true;
            }
            else
            {
                vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
            }
        }

        private void VehicleServiceOnServiceReady(IService service)
        {
            // Detaching first makes this handler run only once for each subscription.
            vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            Initialized = true;
        }

        /// <summary>
        /// The key and handler pairs here must match UnsubscribeToBus exactly, so adding a key
        /// needs the matching removal there.
        /// </summary>
        protected override void SubscribeToBus() {
			base.SubscribeToBus();
			databus.SubscribeOnChangeValue(DataBusKey.InflationRoad, OnInflationRoad);
			databus.SubscribeOnChangeValue(DataBusKey.InflationTrail, OnInflationTrail);
			databus.SubscribeOnChangeValue(DataBusKey.InflationSand, OnInflationSand);
			databus.SubscribeOnChangeValue(DataBusKey.InflationCritic, OnInflationCritic);
			databus.SubscribeOnChangeValue(DataBusKey.InflationOn, OnInflationOn);
			databus.SubscribeOnChangeValue(DataBusKey.InflationLoad, OnInflationLoad);
			databus.SubscribeOnChangeValue(DataBusKey.InflationStandBy, OnStandBy);
			databus.SubscribeOnChangeValue(DataBusKey.InflationBurst, OnBurst);
			databus.SubscribeOnChangeValue(DataBusKey.InflationSpeed, OnSpeed);
		}

		protected override void UnsubscribeToBus() {
			base.UnsubscribeToBus();
			databus.UnsubscribeOnChangeValue(DataBusKey.InflationRoad, OnInflationRoad);
			databus.UnsubscribeOnChangeValue(DataBusKey.InflationTrail, OnInflationTrail);
			databus.UnsubscribeOnChangeValue(DataBusKey.InflationSand, OnInflationSand);
			databus.UnsubscribeOnChangeValue(DataBusKey.InflationCritic, OnInflationCritic);
			databus.UnsubscribeOnChangeValue(DataBusKey.InflationOn, OnInflationOn);
			databus.UnsubscribeOnChangeValue(DataBusKey.InflationLoad, OnInflationLoad);
			databus.UnsubscribeOnChangeValue(DataBusKey.InflationStandBy, OnStandBy);
			databus.UnsubscribeOnChangeValue(DataBusKey.InflationBurst, OnBurst);
			databus.UnsubscribeOnChangeValue(DataBusKey.InflationSpeed, OnSpeed);
		}

		/// <summary>
		/// Key state 0 with the engine off runs a two-second lamp check. Key state -1 stops every
		/// blink and turns the lights off.
		/// </summary>
		protected override void OnIgnitionKey(DataBusObject dataBusObject) {
			KeyState = (int)dataBusObject.Value; 
			if (KeyState == 0 && !IsEngineRunning) {
				_automaticInflationHandler.LightsOnIgnition();
				// Invoke looks the method up by its name, so renaming TurnOffLights would leave
				// the lamp check lit.
				Invoke("TurnOffLights", 2);
			}else if (KeyState == -1) {
				ResetSpeedandBurstLeds();
				_automaticInflationHandler.LightsOffIgnition();
			}
		}
		
		private void TurnOffLights() {
			_automaticInflationHandler.LightsOffIgnition();
		}
		
		/// <summary>
		/// The on flag is stored even with the engine off, so later speed and burst events still
		/// see it. Turning on restores the initial LEDs and resumes a burst warning already held in
		/// inflationBurst.
		/// </summary>
		private void OnInflationOn(DataBusObject dataBusObject) {
			isOn = (bool)dataBusObject.Value;
			
			if (IsEngineRunning && isOn) {
				_automaticInflationHandler.SetInitialValues();
				SetBurstLedState();
			}

			if (IsEngineRunning && !isOn) {
				ResetSpeedandBurstLeds();
				_automaticInflationHandler.LightsOffIgnition();
			}
		}

		/// <summary>
		/// Every running SelectPressure loop shares this counter, so a new selection resets it to 0
		/// and also restarts the count of any blink still in progress.
		/// </summary>
		private int pressureCount;
		
		private bool isOn;
		private float inflationSpeed;
		private float inflationBurst;
		private bool isSpeedLedOn;
		private bool isBurstLedOn;
		/// <summary>
		/// This flag guards the blowout speed blink separately from the normal speed warning, so
		/// each loop has its own guard.
		/// </summary>
		private bool isSpeedLedOnBurst;

		private void ResetSpeedandBurstLeds() {
			// Stopping all coroutines also ends any SelectPressure blink partway, leaving the
			// pressure-selected LED as it was at that moment.
			StopAllCoroutines();
			isSpeedLedOn = false;
			isSpeedLedOnBurst = false;
			isBurstLedOn = false;
			_automaticInflationHandler.SpeedLedOn(false);
			_automaticInflationHandler.BurstLedOn(false);
		}

		/// <summary>
		/// Road, trail, sand and critic map to pressure indices 0 to 3. Only a true value with the
		/// engine running clears the other pressure LEDs and starts the selection blink.
		/// </summary>
		private void OnInflationRoad(DataBusObject dataBusObject) {
			if (IsEngineRunning) {
				if ((bool)dataBusObject.Value == true) {
					_automaticInflationHandler.AllPressuresOff();
					_automaticInflationHandler.ChangePressure(0f);
					StartCoroutine(SelectPressure());	
				}
			}
		}
    
		private void OnInflationTrail(DataBusObject dataBusObject) {
			if (IsEngineRunning) {
				if ((bool)dataBusObject.Value == true) {
					_automaticInflationHandler.AllPressuresOff();
					_automaticInflationHandler.ChangePressure(1f);
					StartCoroutine(SelectPressure());	
				}
			}
		}
    
		private void OnInflationSand(DataBusObject dataBusObject) {
			if (IsEngineRunning) {
				if ((bool)dataBusObject.Value == true) {
					_automaticInflationHandler.AllPressuresOff();
					_automaticInflationHandler.ChangePressure(2f);
					StartCoroutine(SelectPressure());	
				}
			}
		}
    
		private void OnInflationCritic(DataBusObject dataBusObject) {
			if (IsEngineRunning) {
				if ((bool)dataBusObject.Value == true) {
					_automaticInflationHandler.AllPressuresOff();
					_automaticInflationHandler.ChangePressure(3f);
					StartCoroutine(SelectPressure());	
				}
			}
		}

			
		/// <summary>
		/// Load and stand-by values that arrive while the engine or the system is off are dropped,
		/// not cached.
		/// </summary>
		private void OnInflationLoad(DataBusObject dataBusObject) {
			if (IsEngineRunning && isOn) {
				_automaticInflationHandler.ChangeInflationLoad((bool)dataBusObject.Value);
			}
		}
		
		private void OnStandBy(DataBusObject dataBusObject) {
			if (IsEngineRunning && isOn) {
				_automaticInflationHandler.ChangeStandBy((bool)dataBusObject.Value);
			}
		}

		/// <summary>
		/// Speed 1 starts the blinking loop. A later event with 2 turns that same loop steady
		/// because it rereads the field, and 0 ends it.
		/// </summary>
		private void OnSpeed(DataBusObject dataBusObject) {
			inflationSpeed = (float)dataBusObject.Value;
			if (isOn) {
				if (!isSpeedLedOn && inflationSpeed > 0) {
					StartCoroutine(SpeedLedWarningOn());
				}
			}
		}

		private void OnBurst(DataBusObject dataBusObject) {
			inflationBurst = (float)dataBusObject.Value;
			if (isOn) {
				SetBurstLedState();
			}
		}

		/// <summary>
		/// Both OnBurst and OnInflationOn call this. Any nonzero burst starts the loop unless one
		/// is already running.
		/// </summary>
		private void SetBurstLedState() {
			if (!isBurstLedOn && inflationBurst != 0) {
				StartCoroutine(BurstLedWarningOn());
			}
		}

		/// <summary>
		/// Four cycles of 0.2 s on and 0.2 s off take 1.6 s, after which the selected-pressure LED
		/// stays lit.
		/// </summary>
		private IEnumerator SelectPressure() {
			pressureCount = 0;
            
			while (pressureCount < 4) {
				_automaticInflationHandler.PressureSelectedOn();
				yield return new WaitForSeconds(0.2f);
				_automaticInflationHandler.PressureSelectedOff();
				yield return new WaitForSeconds(0.2f);
				pressureCount++;
			}
            
			_automaticInflationHandler.PressureSelectedOn();
		}
        
		private IEnumerator SpeedLedWarningOn() {
			isSpeedLedOn = true;
            
			// The loop exits when burst reaches 2, which hands the speed LED to
			// SpeedLedWarningOnBlowout. Speed 1 blinks at 0.2 s; speed 2 holds the LED on and
			// yields one frame per pass.
			while (inflationBurst != 2 && inflationSpeed != 0) {
				if (inflationSpeed == 1) {
					_automaticInflationHandler.SpeedLedOn(true);
					yield return new WaitForSeconds(0.2f);
					_automaticInflationHandler.SpeedLedOn(false);
					yield return new WaitForSeconds(0.2f);
				} else if (inflationSpeed == 2) { 
					_automaticInflationHandler.SpeedLedOn(true);
					yield return null;
				}
			}
            
			isSpeedLedOn = false;
			_automaticInflationHandler.SpeedLedOn(false);
		}
		

		/// <summary>
		/// Burst 1 blinks 1 s on and 3 s off. Burst 2 keeps the LED lit, rechecks every frame and
		/// starts the blowout speed blink once. A value of 0 or below ends the loop and turns the
		/// LED off.
		/// </summary>
		private IEnumerator BurstLedWarningOn() {
			isBurstLedOn = true;
            
			while (inflationBurst > 0) {
				if (inflationBurst == 1) {
					_automaticInflationHandler.BurstLedOn(true);
					yield return new WaitForSeconds(1f);
					_automaticInflationHandler.BurstLedOn(false);
					yield return new WaitForSeconds(3f);
				} else if (inflationBurst == 2) {
					_automaticInflationHandler.BurstLedOn(true);
					if (!isSpeedLedOnBurst) {
						StartCoroutine(SpeedLedWarningOnBlowout());
					}
					yield return null;
				}
			}
            
			isBurstLedOn = false;
			_automaticInflationHandler.BurstLedOn(false);
		}
		
		private IEnumerator SpeedLedWarningOnBlowout() {
			isSpeedLedOnBurst = true;
            
			// A change away from 2 is noticed only when the current 1 s or 3 s wait ends.
			while (inflationBurst == 2) {
				_automaticInflationHandler.SpeedLedOn(true);
				yield return new WaitForSeconds(1f);
				_automaticInflationHandler.SpeedLedOn(false);
				yield return new WaitForSeconds(3f);
			}
            
			isSpeedLedOnBurst = false;
			_automaticInflationHandler.SpeedLedOn(false);
		}
	}
}
