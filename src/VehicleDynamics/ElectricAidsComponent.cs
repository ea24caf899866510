/*
 * Provides ABS, ASR, ESP and the differential lock for an electric vehicle controller, as a
 * component of the component-based model. The container first injects the Vehicle component's
 * VehicleBase, then InitWithDependencies builds the Aid wrappers. Calling any aid or differential
 * member before that throws on a null reference. The hasAbs, hasAsr and hasEsp flags only filter
 * which parsed settings are applied; the other members act on every aid regardless.
 */
using System;
using VehicleDynamics.ComponentBasedModel;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{

	public class ElectricAidsComponent : BaseVehicleComponent, IAids
	{
		VehicleBase _vehicleBase;
		
		
		/// <summary>
		/// When false, ApplyParsedSettings leaves this aid's Enabled and its physics block flag as
		/// they were.
		/// </summary>
		public bool hasAbs;
		public bool hasAsr;
		public bool hasEsp;
		
		public bool IsAbsActive{ get { return abs.IsActive; } }
		
		public bool IsAbsEnabled{ get { return abs.Enabled; } }
		
		public bool IsEspEnabled{ get { return esp.Enabled; } }
		
		public bool IsAsrEnabled{ get { return asr.Enabled; } }
		
		public bool IsAbsEngaged{ get { return abs.IsEngaged; } }
		public bool AbsInput { get; private set; }
		
		public void SetAbsInput(bool input){
			AbsInput = !input;
			// Remembered even while blocked, so SetBlockedAbs(false) can restore it later.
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
		/// Blocking forces ABS off. Unblocking reapplies the last SetAbsInput value, which is true
		/// before any input.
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
			// Unlocking returns to the type read in SetVehiclePhysics, not to a fixed type.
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
		private VPElectricVehicleController vehicleController;
		private VehiclePhysics.Differential.Type defaultDiferential;
		private bool _isAbsBlocked;
		private bool _activeStateBackup = true;
		
		
		public void ApplyParsedSettings(VehicleFactory.ParsedSettings parsedSettings){
			// Enabled goes before active, since Aid.SetActive ANDs with Enabled; the reverse order
			// would write false on the first apply.
			if(hasAbs){
				SetAbsEnabled(parsedSettings.abs);
				SetAbsActive(parsedSettings.abs);
			}
			if(hasAsr){
				SetAsrEnabled(parsedSettings.asr);
				SetAsrActive(parsedSettings.asr);
			}
			if(hasEsp){
				SetEspEnabled(parsedSettings.esp);
				SetEspActive(parsedSettings.esp);
			}
		}
		
		public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
		{
			// Throws InvalidCastException if the injected vehicle is not a
			// VPElectricVehicleController.
			vehicleController = (VPElectricVehicleController) v;
			defaultDiferential = vehicleController.differential.type;
			
			abs = new Aid(vehicleController, 17,
			              set: b => vehicleController.antiLockBraking.enabled = b,
			              get: () => vehicleController.antiLockBraking.enabled);
			asr = new Aid(vehicleController, 20,
			              set: b => vehicleController.antiSpin.enabled = b,
			              get: () => vehicleController.antiSpin.enabled);
			esp = new Aid(vehicleController, 19,
			              set: b => vehicleController.stabilityControl.enabled = b,
			              get: () => vehicleController.stabilityControl.enabled);
		}
		
		public override void InjectDependencies(IContainer container)
		{
			_vehicleBase = container.GetVehicleComponent<Vehicle>().VehicleBase;
		}
		
		/// <summary>
		/// Runs after InjectDependencies, which supplies the vehicle used here.
		/// </summary>
		public override void InitWithDependencies()
		{
			SetVehiclePhysics(_vehicleBase);
		}
	}
}
