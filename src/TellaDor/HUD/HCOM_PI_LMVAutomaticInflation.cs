/*
 * Drives the automatic inflation LEDs as a polled panel: Update calls CheckValues every frame,
 * which reads telemetry and passes only changed values to the handler. Nothing is read while the
 * engine is off, and while the inflation system is off only the on value is watched. The -1
 * starting values mark a value as not yet seen, so the first reading always counts as a change.
 * The ignition-off path and ResetSpeedandBurstLeds put these values back so the next readings are
 * applied again.
 */
namespace TellaDor.HUD {
	using Services.Telemetry;
	using System.Collections;
	using UnityEngine;
	using Zenject;

	public class HCOM_PI_LMVAutomaticInflation : GenericPanelHandlerPI {
		private HDES_LMVAutomaticInflation _descriptor;

		private AutomaticInflationHandler _automaticInflationHandler;

		private int pressureCount;
		
		private float onValue;
		private float currentPressure = -1;
		private float loadValue = -1;
		private float standByValue = -1;
		int inflationSpeed = -1;
		int inflationBurst = -1;

		private bool isSpeedLedOn;
		private bool isBurstLedOn;
		private bool isSpeedLedOnBurst;

		/// <summary>
		/// Initialized is set right away, with no wait on any service.
		/// </summary>
		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
			base.InitializeComponent(screen, descriptor);
			_descriptor = (HDES_LMVAutomaticInflation)descriptor;

			_automaticInflationHandler = new AutomaticInflationHandler(_descriptor);

            Initialized = true;
        }
		
		/// <summary>
		/// Key 0 with the engine off runs a two-second lamp check through a by-name Invoke. Key -1
		/// clears the LEDs and the cached values. onValue goes back to 0 rather than -1, so a later
		/// on reading of 1 counts as a change but a reading of 0 does not.
		/// </summary>
		protected override void OnIgnitionKey(int _keyState) {
			KeyState = _keyState;
			if (KeyState == 0 && !IsEngineRunning) {
				_automaticInflationHandler.LightsOnIgnition();
				Invoke("TurnOffLights", 2);
			}else if (KeyState == -1) {
				ResetSpeedandBurstLeds();
				_automaticInflationHandler.LightsOffIgnition();
				onValue = 0;
				currentPressure = -1;
				loadValue = -1;
				standByValue = -1;
			}
		}
		
		private void TurnOffLights() {
			_automaticInflationHandler.LightsOffIgnition();
		}

		/// <summary>
		/// Setting speed and burst to -1 makes the next reading count as new. The flags are cleared
		/// because stopped coroutines never run their own reset.
		/// </summary>
		private void ResetSpeedandBurstLeds() {
			StopAllCoroutines();
			isSpeedLedOn = false;
			isSpeedLedOnBurst = false;
			isBurstLedOn = false;
			inflationSpeed = -1;
			inflationBurst = -1;
			_automaticInflationHandler.SpeedLedOn(false);
			_automaticInflationHandler.BurstLedOn(false);
		}

		/// <summary>
		/// Only exactly 1 or 0 acts; other readings update onValue but leave the LEDs alone.
		/// </summary>
		private void OnInflationOn(float _onValue) {
			if (_onValue == 1) {
				_automaticInflationHandler.SetInitialValues();
				SetBurstLedState();
			}else if (_onValue == 0) {
				ResetSpeedandBurstLeds();
				_automaticInflationHandler.LightsOffIgnition();
			}
		}
		
		
		/// <summary>
		/// Comparing with currentPressure keeps a button that reads 1 frame after frame from
		/// restarting the blink every frame.
		/// </summary>
		private void OnPressureRatio(float _pressureID) {
			if(currentPressure != _pressureID){
				_automaticInflationHandler.AllPressuresOff();
				_automaticInflationHandler.ChangePressure(_pressureID);
				currentPressure = _pressureID;
				StartCoroutine(SelectPressure());
			}
		}
		
		private void OnInflationLoad(float _loadValue) {
			_automaticInflationHandler.ChangeInflationLoad((_loadValue == 1));
		}
		
		private void OnStandBy(float _standByValue) {
			_automaticInflationHandler.ChangeStandBy((_standByValue == 1));
		}

		/// <summary>
		/// A changed speed starts a loop only if none is running, because a running loop picks up
		/// the new value itself. A new loop started with 0 ends at once and leaves the LED off.
		/// </summary>
		private void OnInflationSpeed() {
			if (!isSpeedLedOn) {
				StartCoroutine(SpeedLedWarningOn());
			}
		}
		
		private void OnInflationBurst() {
			SetBurstLedState();
		}

		private void SetBurstLedState() {
			if (!isBurstLedOn) {
				StartCoroutine(BurstLedWarningOn());
			}
		}
		
		private void CheckValues() {
			if (!IsEngineRunning)
				return;

			if (_telemetryService.TryGetValue(TelemetryId.InflationOn, out float isOn)) {
				if (onValue != isOn){
					onValue = isOn;
					OnInflationOn(isOn);
				}
			}
			// While the system is off, pressure, load, stand-by, speed and burst are not read, so
			// their caches keep old values until the system is on again.
			if (onValue == 0) {
				return;
			}

			if (_telemetryService.TryGetValue(TelemetryId.InflationRoad, out float road)) {
				if (road == 1) {
					OnPressureRatio(0);
				}
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.InflationTrail, out float trail)) {
				if (trail == 1) {
					OnPressureRatio(1);
				}
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.InflationSand, out float sand)) {
				if (sand == 1) {
					OnPressureRatio(2);
				}
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.InflationCritic, out float critic)) {
				if (critic == 1) {
					OnPressureRatio(3);
				}
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.InflationLoad, out float isLoadValue)) {
				if (loadValue != isLoadValue) {
					loadValue = isLoadValue;
					OnInflationLoad(isLoadValue);
				}
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.InflationStandBy, out float isStandByValue)) {
				if (standByValue != isStandByValue) {
					standByValue = isStandByValue;
					OnStandBy(isStandByValue);
				}
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.InflationSpeed, out float speed)) {
				// The cast truncates; for example, 1.7 becomes 1 and blinks like speed 1.
				int newSpeed = (int)speed;
				if (inflationSpeed != newSpeed) {
					inflationSpeed = newSpeed;
					OnInflationSpeed();
				}
			}
			
			if (_telemetryService.TryGetValue(TelemetryId.InflationBurst, out float burst)) {
				int newBurst = (int)burst;
				if (inflationBurst != newBurst) {
					inflationBurst = newBurst;
					OnInflationBurst();
				}
			}
		}

		/// <summary>
		/// Four cycles of 0.2 s on and 0.2 s off take 1.6 s and end lit. The shared pressureCount
		/// is reset by every new selection.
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
            
			// Only speed 1, a 0.2 s blink, or speed 2, steady and rechecked every frame, keeps the
			// loop going. Any other value ends it and turns the LED off.
			while (inflationSpeed == 1 || inflationSpeed == 2) {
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
		

		private IEnumerator BurstLedWarningOn() {
			isBurstLedOn = true;
            
			// Burst 1 blinks 1 s on and 3 s off. Burst 2 stays lit and starts the blowout speed
			// blink once. Any other value ends the loop.
			while (inflationBurst == 1 || inflationBurst == 2) {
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
            
			while (inflationBurst == 2) {
				_automaticInflationHandler.SpeedLedOn(true);
				yield return new WaitForSeconds(1f);
				_automaticInflationHandler.SpeedLedOn(false);
				yield return new WaitForSeconds(3f);
			}
            
			isSpeedLedOnBurst = false;
			_automaticInflationHandler.SpeedLedOn(false);
		}

		/// <summary>
		/// Skips the base update and polling until InitializeComponent has set Initialized.
		/// </summary>
		protected override void Update() {
			if (!Initialized) {
				return;
			}
			base.Update();
			CheckValues();
		}

	}
}
