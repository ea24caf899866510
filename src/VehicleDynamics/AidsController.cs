/*
 * Exposes ABS, ASR and ESP of a conventional vehicle controller, plus its differential lock,
 * through IAids. SetVehiclePhysics must run first. It casts the vehicle, remembers its
 * differential type and builds one Aid per system, whose delegates read the controller field when
 * invoked. Before that, every member throws on a null reference. The ABS input request is kept so
 * it can be restored after a block is lifted.
 */
using System;
using VehiclePhysics;

namespace VehicleDynamics
{

	public class AidsController : IVehiclePhysicsReliant, IAids
	{
		public bool IsAbsActive{ get { return abs.IsActive; } }

		public bool IsAbsEnabled{ get { return abs.Enabled; } }

		public bool IsEspEnabled{ get { return esp.Enabled; } }

		public bool IsAsrEnabled{ get { return asr.Enabled; } }

		public bool IsAbsEngaged{ get { return abs.IsEngaged; } }
		public bool AbsInput { get; private set; }
		
		public void SetAbsInput(bool input){
			AbsInput = !input;
			// The request is remembered even while blocked, so SetBlockedAbs(false) can restore it
			// later.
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
		/// Blocking forces ABS off. Unblocking replays the last SetAbsInput value, which starts as
		/// true, so unblocking before any input turns ABS on if it is enabled.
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
			// Unlocking restores the type seen in SetVehiclePhysics. If that type was already
			// Locked, unlocking changes nothing and the toggle keeps reporting true.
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

		public bool IsAsrEngaged { get { return asr.IsEngaged; } }
		
		public void SetAsrActive(bool active){
			asr.SetActive(active);
		}
		
		public void SetAsrEnabled(bool enabled){
			asr.Enabled = enabled;
		}

		public bool ToggleAsr(){
			return asr.Toggle();
		}

		private Aid abs, asr, esp;
		private VPVehicleController vehicleController;
		private VehiclePhysics.Differential.Type defaultDiferential;
		private bool _isAbsBlocked;
		private bool _activeStateBackup = true;

		/// <summary>
		/// Enabled and active are both set from the same flag of the parsed settings.
		/// </summary>
		public void ApplyParsedSettings(VehicleFactory.ParsedSettings parsedSettings){
			// Enabled is set before active because Aid.SetActive ANDs with Enabled: with Enabled
			// still false, SetAbsActive(true) would write false.
			SetAbsEnabled(parsedSettings.abs);
			SetAbsActive(parsedSettings.abs);
			SetAsrEnabled(parsedSettings.asr);
			SetAsrActive(parsedSettings.asr);
			SetEspEnabled(parsedSettings.esp);
			SetEspActive(parsedSettings.esp);
		}

		public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
		{
			// The cast throws InvalidCastException for a vehicle that is not a
			// VPVehicleController.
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
		}
	}
}
