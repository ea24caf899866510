/*
 * Exposes ABS, ASR, ESP and the differential lock of a conventional vehicle controller, with ASR
 * spanning two physics blocks, anti-spin and traction control. Enabling or activating ASR sets
 * both, and ASR counts as engaged when either block reports engagement on the data bus.
 * SetVehiclePhysics must run first; it captures the default differential type and creates the four
 * Aid wrappers.
 */
using System;
using VehicleDynamics.ComponentBasedModel;
using VehiclePhysics;

namespace VehicleDynamics
{

	public class PickupAidsController : IVehiclePhysicsReliant, IAids
	{
		public bool IsAbsActive{ get { return abs.IsActive; } }

		public bool IsAbsEnabled{ get { return abs.Enabled; } }

		public bool IsEspEnabled{ get { return esp.Enabled; } }

		public bool IsAsrEnabled{ get { return asr.Enabled; } }

		/// <summary>
		/// Follows ASR, since SetAsrEnabled sets both flags together.
		/// </summary>
		public bool IsTcsEnabled{ get { return tcs.Enabled; } }

		public bool IsAbsEngaged{ get { return abs.IsEngaged; } }
		public bool AbsInput { get; private set; }
		
		public void SetAbsInput(bool input){
			AbsInput = !input;
			// Remembered even while blocked, so SetBlockedAbs(false) restores it.
			_activeStateBackup = input;
			if(_isAbsBlocked) return;
			abs.SetActive(input);
		}

		public void SetAbsActive(bool active){
			abs.SetActive(active);
		}

		public void SetAbsEnabled(bool enable){
			abs.Enabled = enable;
		}

		/// <summary>
		/// Blocking forces ABS off. Unblocking replays the last SetAbsInput value, which is true if
		/// none has arrived.
		/// </summary>
		public void SetBlockedAbs(bool isBlocked){
			_isAbsBlocked = isBlocked;
			if(isBlocked){
				SetAbsActive(false);
			}else{
				SetAbsActive(_activeStateBackup);
			}
		}

		public bool ToggleAbs(){
			return abs.Toggle();
		}
		
		public bool IsDifferentialLockActive {
			get {
				return vehicleController.differential.type == Differential.Type.Locked;
			}
		}

		public void SetDifferentialLockActive(bool activated){
			// Unlocking restores the type captured in SetVehiclePhysics; if that type was Locked,
			// the lock cannot be released.
			vehicleController.differential.type = activated ? 
				Differential.Type.Locked : defaultDiferential;
		}
		
		public bool ToggleDifferentialLock(){
			SetDifferentialLockActive(!IsDifferentialLockActive);
			return IsDifferentialLockActive;
		}

		public bool IsEspActive{ get { return esp.IsActive; } }

		public bool IsEspEngaged{ get { return esp.IsEngaged; } }

		public void SetEspActive(bool active){
			esp.SetActive(active);
		}

		public void SetEspEnabled(bool enabled){
			esp.Enabled = enabled;
		}

		public bool ToggleEsp(){
			return esp.Toggle();
		}

		public bool IsAsrActive { get { return asr.IsActive; } }

		/// <summary>
		/// Engaged if either index reads nonzero: the anti-spin aid's index or the traction control
		/// aid's index.
		/// </summary>
		public bool IsAsrEngaged { get { return asr.IsEngaged || tcs.IsEngaged ; } }
		
		public void SetAsrActive(bool active){
			// Both blocks get the same request, and each is still gated by its own Enabled flag.
			asr.SetActive(active);
			tcs.SetActive(active);
		}
		
		public void SetAsrEnabled(bool enabled){
			asr.Enabled = enabled;
			tcs.Enabled = enabled;
		}

		public bool ToggleAsr(){
			return asr.Toggle();
		}

		private Aid abs, asr, esp, tcs;
		private VPVehicleController vehicleController;
		private VehiclePhysics.Differential.Type defaultDiferential;
		private bool _isAbsBlocked;
		private bool _activeStateBackup = true;

		/// <summary>
		/// Enabled and active are both set from the same flag of the parsed settings.
		/// </summary>
		public void ApplyParsedSettings(VehicleFactory.ParsedSettings parsedSettings){
			// Enabled goes first, because Aid.SetActive ANDs with it; SetAsrEnabled also enables
			// tcs before SetAsrActive reaches it.
			SetAbsEnabled(parsedSettings.abs);
			SetAbsActive(parsedSettings.abs);
			SetAsrEnabled(parsedSettings.asr);
			SetAsrActive(parsedSettings.asr);
			SetEspEnabled(parsedSettings.esp);
			SetEspActive(parsedSettings.esp);
		}

		public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
		{
			// Throws InvalidCastException for any vehicle that is not a VPVehicleController.
			vehicleController = (VPVehicleController) v;
			defaultDiferential = vehicleController.differential.type;

			abs = new Aid(vehicleController, 17,
						set: b => vehicleController.antiLock.enabled = b,
						get: () => vehicleController.antiLock.enabled);
			asr = new Aid(vehicleController, 20,
						set: b => vehicleController.antiSpin.enabled = b,
						get: () => vehicleController.antiSpin.enabled);
			esp = new Aid(vehicleController, 19,
						set: b => vehicleController.stabilityControl.enabled = b,
						get: () => vehicleController.stabilityControl.enabled);
			tcs = new Aid(vehicleController, 18,
						set: b => vehicleController.tractionControl.enabled = b,
						get: () => vehicleController.tractionControl.enabled);
		}
	}
}
