using UnityEngine;
using NorvoVia;


namespace VehiclePhysics.Specialized
{

// Controller of a vehicle with an electric motor driving one axle (front or rear).
//
// Gears: 1 = park, 2 = reverse, 3 = neutral, 4 = drive. Direction changes are allowed only below
// gearChangeMaxSpeed, and engaging or releasing park depends on the parking lock. Reverse gear
// limits the motor output.
//
// The ignition key activates or deactivates the motor. Speed control, steering aids, traction
// control, stability control, anti-spin and anti-lock braking are applied on top of the driver inputs.
//
public class VPElectricVehicleController : PlatformVehicleBase
{
	// Data serialized in the vehicle's prefab. Add here any public variables you need to save.

	public enum DrivenAxle
	{
		Front,
		Rear
	}

	// General

	public DrivenAxle					drivenAxle;

	public ElectricMotor.Settings		electricMotor = new ElectricMotor.Settings();
	public Differential.Settings		differential = new Differential.Settings();
	public Inertia.Settings				inertia = new Inertia.Settings();

	// Chassis components

	public TireFriction					tireFriction = new TireFriction();
	public Steering.Settings			steering = new Steering.Settings();
	public Brakes.Settings				brakes = new Brakes.Settings();

	public SteeringAids.Settings		steeringAids = new SteeringAids.Settings();
	public SpeedControl.Settings		speedControl = new SpeedControl.Settings();
	public Brakes.AbsSettings			antiLockBraking = new Brakes.AbsSettings();
	public TractionControl.Settings		tractionControl = new TractionControl.Settings();
	public StabilityControl.Settings	stabilityControl = new StabilityControl.Settings();
	public AntiSpin.Settings			antiSpin = new AntiSpin.Settings();

	public float						gearChangeMaxSpeed = 0.14f;
	[Range(0,1)] public float			reverseGearLimiter = 0.15f;

	[SerializeField][HideInInspector] int m_version = 1;

	protected override void OnDeserialized() {}

	// Internal variables

	Inertia						m_inertia;

	Steering					m_steering;
	Brakes						m_brakes;
	StabilityControl			m_stabilityControl;

	ElectricAxlePowertrain		m_powertrain;

	bool						m_motorActive;
	int							m_gearMode;
	int							m_prevGearMode;


	protected override void OnInitialize ()
	{
		// Create systems

		m_inertia = new Inertia();
		m_inertia.settings = inertia;
		m_inertia.Initialize(cachedRigidbody);

		// Steering and brakes

		m_steering = new Steering();
		m_steering.settings = steering;

		m_brakes = new Brakes();
		m_brakes.settings = brakes;
		m_brakes.absSettings = antiLockBraking;

		InitializeAxles(tireFriction, m_steering, m_brakes);

		// Stability

		m_stabilityControl = new StabilityControl();
		m_stabilityControl.settings = stabilityControl;

		// Powertrain

		if (drivenAxle == DrivenAxle.Front)
		     m_powertrain = new ElectricAxlePowertrain(wheels, 0, 1);
		else m_powertrain = new ElectricAxlePowertrain(wheels, 2, 3);

		m_powertrain.electricMotor.settings = electricMotor;
		m_powertrain.differential.settings  = differential;
		m_powertrain.antiSpin.settings = antiSpin;

		// Initial state (neutral gear)

		m_gearMode      = 3;
		m_prevGearMode  = 3;

		data.Set(0, 6, m_gearMode);
		m_motorActive = false;
	}


	protected override void DoUpdateBlocks ()
	{
		int[] inputData 	= data.Get(0);		// Input channel

		// Fixed-point inputs scaled by 10000.
		float inputThrottle		= inputData[1] / 10000.0f;
		float inputBrake		= inputData[2] / 10000.0f;
		float inputSteering		= inputData[0] / 10000.0f;
		float inputHandbrake	= inputData[3] / 10000.0f;
		int   inputGear			= inputData[6];
		int   ignitionKey		= inputData[9];

		int[] settingsData = data.Get(2);		// Settings channel

		// Parking lock

		m_powertrain.parkingLock.stateVehicleThrottle	= inputThrottle;
		m_powertrain.parkingLock.stateVehicleBrake		= inputBrake;

		// Check ignition key

		if (ignitionKey < 0)
		{
			// Switching the ignition key off deactivates the motor
			m_motorActive = false;
		}
		else if (ignitionKey > 0)
		{
			// Switching the ignition key on activates the motor
			m_motorActive = true;
		}

		// Process gears

		m_gearMode = Mathf.Clamp(inputGear, 1, 4);

		if (m_gearMode != m_prevGearMode)
		{
			// Allow changing directions only under the speed limit, and engaging or releasing
			// park only when the parking lock allows it.

			if ((m_gearMode == 4 && speed < -gearChangeMaxSpeed) ||
				(m_gearMode == 2 && speed > gearChangeMaxSpeed)  ||
				(m_gearMode == 1 && m_prevGearMode != 1  && !m_powertrain.parkingLock.sensorCanEngageParkMode) ||
				(m_gearMode != 1 && m_prevGearMode == 1  && !m_powertrain.parkingLock.sensorCanDisengageParkMode))
			{
				// Revert gear change
				m_gearMode = m_prevGearMode;
			}
			else m_prevGearMode = m_gearMode;
		}

		int gear  = m_gearMode - 3;

		// Park is gear code 1, giving -2 here; the motor sees neutral and the parking lock holds
		// the vehicle.
		if (gear < -1)
		{
			// Park gear activated: do not move the vehicle, only tell the controller to engage parking mode.
			m_powertrain.parkingLock.parkModeInput = true;
			gear = 0;
		}
		else
		{
			// Any other gear releases the park mode input.
			m_powertrain.parkingLock.parkModeInput = false;
		}

		// Apply electric motor reverse torque limiter

		if (m_gearMode == 2)
			 m_powertrain.electricMotor.limiterInput = reverseGearLimiter;
		else m_powertrain.electricMotor.limiterInput = 1.0f;

		if (!m_motorActive)
		{
			// Motor off forces neutral and zero throttle, but steering and brakes still run.
			inputThrottle = 0;
			gear = 0;
		}
		else
		{
			// Apply speed control assist
			inputThrottle = SpeedControl.GetThrottle(speedControl, inputData, data.Get(1), Gearbox.Type.Manual);
		}

		// Apply steering aids
		if (settingsData[8] != 2)
			SteeringAids.Apply(this, steering, steeringAids, ref inputSteering);

		// Steering
		m_steering.steerInput = inputSteering;
		m_steering.DoUpdate();

		// Traction control
		int tractionControlOverride = settingsData[6];
		// Override 1 forces traction control on and 2 forces it off; otherwise the component
		// setting decides.
		if (tractionControl.enabled && tractionControlOverride != 2 || tractionControlOverride == 1)
		{
			// The rpm multiplier carries the gear sign so the limit follows the driving direction;
			// in neutral it is zero.
			float diffRpmMul = differential.gearRatio * Mathf.Sign(gear);
			float maxRpm = TractionControl.GetMaxEngineRpm(this, tractionControl, m_powertrain.leftWheelIndex, m_powertrain.rightWheelIndex,
														   diffRpmMul, electricMotor.maxRpm);

			m_powertrain.electricMotor.limitRpm		= maxRpm > 0.0f;
			m_powertrain.electricMotor.limitRpmTarget = maxRpm;
		}
		else m_powertrain.electricMotor.limitRpm = false;

		// Stability control
		m_stabilityControl.escOverride = (StabilityControl.Override)settingsData[5];
		// Stability control may both brake wheels and reduce throttle, so it runs after speed
		// control.
		float throttleFactor = m_stabilityControl.ApplyAndGetThrottleFactor(this, m_brakes, steering.maxSteerAngle * m_steering.steerInput);
		inputThrottle *= throttleFactor;

		// Traction management
		m_powertrain.antiSpin.asrOverride = (AntiSpin.Override)settingsData[7];
		m_powertrain.antiSpin.Apply(this, m_brakes, m_powertrain.leftWheelIndex, m_powertrain.rightWheelIndex);

		// Braking
		m_brakes.absOverride = (Brakes.AbsOverride)settingsData[4];
		m_brakes.brakeInput = inputBrake;
		m_brakes.handbrakeInput = inputHandbrake;
		m_brakes.DoUpdate();

		// Torque system
		m_powertrain.electricMotor.gearInput     		= gear;
		m_powertrain.electricMotor.throttleInput 		= inputThrottle;
		m_powertrain.electricMotor.brakePressure		= m_brakes.sensorBrakePressure;
		m_powertrain.differentialOverride				= (ElectricAxlePowertrain.DifferentialOverride)settingsData[0];

		// Inertia
		m_inertia.DoUpdate(cachedRigidbody);
	}


	protected override void DoUpdateData ()
	{
		int[] inputData = data.Get(0);		// Input channel
		int[] outputData = data.Get(1);		// Vehicle channel

		outputData[0]         = (int)(speed * 1000.0f);		// Speed
		// Reports stalled only when the key is not off and the motor is inactive.
		outputData[2] = (inputData[9] < 0) || m_motorActive ? 0 : 1;
		outputData[4] = (inputData[9] > 0) ? 1 : 0;
		outputData[3] = m_motorActive ? 1 : 0;

		outputData[12] = m_powertrain.electricMotor.gearInput;
		outputData[13] = m_gearMode;

		float engineRpm					= m_powertrain.electricMotor.sensorRpm;
		outputData[1] = (int)(engineRpm * 1000);

		float torque = m_powertrain.electricMotor.sensorRotorTorque;
		outputData[7] = (int)(torque * 1000);

		float power = m_powertrain.electricMotor.sensorElectricalPower;
		// Power is written unscaled, unlike the other values scaled by 1000.
		outputData[8] = (int)power;

		float load = m_powertrain.electricMotor.sensorLoad;
		outputData[6] = (int)(load * 1000);

		// Clutch not used
		outputData[11] = 1000;

		outputData[10] = (int)(torque * 1000);

		// We drive the shaft directly from the motor
		outputData[16] = (int)(engineRpm * 1000);

		outputData[17] = m_brakes.sensorAbsEngaged ? 1 : 0;
		outputData[19] = m_stabilityControl.sensorEngaged ? 1 : 0;
		outputData[20] = m_powertrain.antiSpin.sensorEngaged ? 1 : 0;
		outputData[18] = m_powertrain.electricMotor.sensorTorqueLimited ? 1 : 0;

		outputData[22] = (int)(m_steering.steerInput * 10000.0f);
		outputData[24] = (int)(m_brakes.sensorBrakePressure * 1000);

		// Echoes the accepted gear into the input channel so a refused change is cleared.
		inputData[6] = m_gearMode;
	}


	public override object GetInternalObject (System.Type type)
	{
		if (type == typeof(StabilityControl))
			return m_stabilityControl;

		if (type == typeof(AntiSpin))
			return m_powertrain.antiSpin;

		if (type == typeof(Inertia))
			return m_inertia;

		if (type == typeof(Steering.Settings))
			return steering;

		return null;
	}


	private void OnDrawGizmos ()
	{

	}
}

} // namespace VehiclePhysics.Specialized
