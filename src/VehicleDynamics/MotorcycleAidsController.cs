/*
 * Maps IAids onto a two-wheel vehicle controller, which has ABS and traction control but no
 * stability control or differential. ASR calls go to the traction control block. ESP and
 * differential members are fixed at false, and their setters do nothing. SetVehiclePhysics must be
 * called first, since it creates both Aid wrappers.
 */
using VehicleDynamics.ComponentBasedModel;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class MotorcycleAidsController : IVehiclePhysicsReliant, IAids
    {
	    /// <summary>
	    /// Constant false: this controller builds no ESP aid.
	    /// </summary>
	    public bool IsEspEnabled { get { return false; } }
        
		public bool IsAbsActive{ get { return abs.IsActive; } }
		
		public bool IsAbsEnabled{ get { return abs.Enabled; } }
		
		public bool IsAbsEngaged{ get { return abs.IsEngaged; } }
		public bool AbsInput { get; private set; }
		
		public void SetAbsInput(bool input){
			AbsInput = !input;
			// Kept even while blocked, so that unblocking can restore it.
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
		/// Blocking forces ABS off. Unblocking reapplies the last SetAbsInput value, which starts
		/// as true.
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
		
		/// <summary>
		/// ASR reads the traction control block; there is no separate anti-spin aid on this
		/// vehicle.
		/// </summary>
		public bool IsAsrActive { get { return tcs.IsActive; } }
		
		public bool IsAsrEngaged { get { return tcs.IsEngaged; } }
		
		public void SetAsrActive(bool active){
			tcs.SetActive(active);
		}
		
		public void SetAsrEnabled(bool enabled){
			tcs.Enabled = enabled;
		}
		
		public bool ToggleAsr(){
			return tcs.Toggle();
		}
		
		private Aid abs, tcs;
		private VPTwoWheelController vehicleController;
		private bool _isAbsBlocked;
		private bool _activeStateBackup = true;
		
		public bool IsAsrEnabled {
			get {
				return tcs.Enabled;
			}
		}
		
		public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
		{
			// Throws InvalidCastException if the vehicle is not a VPTwoWheelController.
			vehicleController = (VPTwoWheelController) v;
			
			abs = new Aid(vehicleController, 17,
						set: b => vehicleController.antiLock.enabled = b,
						get: () => vehicleController.antiLock.enabled);
			tcs = new Aid(vehicleController, 18,
						set: b => vehicleController.tractionControl.enabled = b,
						get: () => vehicleController.tractionControl.enabled);
		}

		public bool IsDifferentialLockActive {
			get {
				return false;
			}
		}

		public bool ToggleDifferentialLock(){
			return false;
		}
		
		public bool IsEspActive{ get { return false; } }
		
		public bool IsEspEngaged{ get { return false; } }

		// No differential lock and no stability control on a motorcycle: these requests do nothing.
		public void SetDifferentialLockActive(bool active){
		}

		public void SetEspActive(bool active){
		}

		public void SetEspEnabled(bool enabled){
		}

		public bool ToggleEsp(){
			return false;
		}

		/// <summary>
		/// Enabled and active are both set from the same flag; the ESP flag has nothing to act on.
		/// </summary>
		public void ApplyParsedSettings(VehicleFactory.ParsedSettings parsedSettings){
			// Enabled goes first because Aid.SetActive ANDs with it; with Enabled false,
			// SetAbsActive(true) would write false.
			SetAbsEnabled(parsedSettings.abs);
			SetAbsActive(parsedSettings.abs);
			SetAsrEnabled(parsedSettings.asr);
			SetAsrActive(parsedSettings.asr);
		}


    }
}
