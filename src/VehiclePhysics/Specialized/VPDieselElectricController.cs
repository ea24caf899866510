/*
 * Simulates a six-wheel diesel-electric vehicle where the engine is loaded through a torque
 * injector on a hidden seventh wheel, and two independent motors each drive one side's pair of
 * rear wheels through a reduction gear and a viscous differential. OnInitialize must run first: it
 * builds and connects the blocks, and if any of the six road-wheel colliders is missing it logs an
 * error and stops setting up. Each DoUpdateBlocks reads the input channel and gates direction
 * changes by speed. It then shapes the throttle and splits the pedals between retarder, load dump
 * and service brakes. From the motor rpm it derives a signed converter ratio, and from the slip
 * between engine rpm and converter output rpm it derives the motor torque, whose reaction is fed
 * back to the engine as alternator torque. DoUpdateData publishes sensor values and writes the
 * accepted gear back to the input channel.
 */
using NorvoVia;
using UnityEngine;


namespace VehiclePhysics.Specialized
{

// Diesel-electric controller. A diesel generator feeds two electric motors driving the rear wheels,
// and there's no direct engine-wheel linkage. The gear selects reverse, neutral or forward.
//
// Pushing up the throttle increases the generated electric current. The retarder and the inching
// pedal (service brakes) reduce the engine throttle to the activity level.
//
public class VPDieselElectricController: VehicleBase
{
	/// <summary>
	/// Cruise keeps a minimum throttle toward cruiseControlSpeedKph in forward gear. Retarder adds
	/// brake input above autoRetarderSpeedKph in neutral and forward gears.
	/// </summary>
	public enum AutoSpeedMode { Off, Cruise, Retarder }

	// Wheels
	[Header("Diesel Electric Controller")]
	public VPWheelCollider wheelFL;
	public VPWheelCollider wheelFR;
	public VPWheelCollider wheelRL0;
	public VPWheelCollider wheelRR0;
	public VPWheelCollider wheelRL1;
	public VPWheelCollider wheelRR1;
	/// <summary>
	/// Stored at wheel index 6. It is hidden and disabled at initialization, and the engine is
	/// connected to it through the alternator block.
	/// </summary>
	public VPWheelCollider dummyWheel;		// Drives the alternator

	public TireFriction tireFriction = new TireFriction();
	public Steering.Settings steering = new Steering.Settings();

	[Header("Diesel Generator")]
	public Engine.Settings engine = new Engine.Settings();
	/// <summary>
	/// Scales engine torque into available motor current, and divides the alternator reaction
	/// torque.
	/// </summary>
	[Range(0, 1)] public float electricEfficiency = 0.85f;
	/// <summary>
	/// Floor for the converter output rpm, capped by the current engine rpm.
	/// </summary>
	public float electricMinRpm = 880.0f;
	/// <summary>
	/// While a gear is engaged, extra throttle is added whenever the engine rpm is below this
	/// value.
	/// </summary>
	public float activityMinRpm = 900.0f;

	[Header("Transmission")]
	public float motorReductionRatio = 10.0f;		// [1]
	public float converterMinRpm = 300.0f;			// [rpm]
	public float converterMaxRpm = 3000.0f;			// [rpm]
	/// <summary>
	/// The converter ratio moves from 4 at 300 motor rpm to 1 at 3000 rpm, shaped by
	/// converterCurveBias.
	/// </summary>
	public float converterRatioAtMinRpm = 4.0f;
	public float converterRatioAtMaxRpm = 1.0f;
	[Range(0, 1)] public float converterCurveBias = 0.2f;
	public float converterMultiplier = 0.6f;
	/// <summary>
	/// An engine rpm exceeding the converter output by this amount saturates the motor current at
	/// full torque.
	/// </summary>
	public float transmissionMaxSlipRpm = 200.0f;	// [rpm]
	/// <summary>
	/// At full steering input the side split becomes 0.5 ± 0.5 × 0.2, which is 60% and 40%.
	/// </summary>
	[Range(0, 1)] public float steerTorqueTransfer = 0.2f;
	public float gearChangeMaxSpeedKph = 0.5f;		// [kph]

	[Header("Retarder")]
	public float retarderMinRpm = 100.0f;			// [rpm]
	public float retarderMaxRpm = 1200.0f;			// [rpm]
	public float retarderMultiplier = 1.8f;
	public float retarderToLoadDumpSpeedKph = 5.0f;	// [kph]
	/// <summary>
	/// At standstill the retarder uses the first 70% of the brake pedal and the rest is load dump.
	/// This range grows to the whole pedal at retarderToLoadDumpSpeedKph.
	/// </summary>
	[Range(0, 1)] public float retarderToLoadDumpPedalRange = 0.7f;

	[Header("Brakes")]
	public float frontServiceBrakeTorque = 100000.0f;	// [Nm]
	public float rearServiceBrakeTorque = 200000.0f;	// [Nm]
	/// <summary>
	/// The first 70% of the inching pedal ramps the service brakes from 0 to 1. Travel beyond that
	/// adds retarder demand of up to maxServiceToRetarderInput.
	/// </summary>
	[Range(0, 1)] public float serviceToRetarderRange = 0.7f;
	[Range(0, 1)] public float maxServiceToRetarderInput = 0.5f;

	[Header("Telemetry")]
	public bool showTelemetry = false;
	public Vector2 telemetryPosition = new Vector2(8, 8);
	public Font font;

	[Header("Ramps")]
	[Range(0, 1)] public float forwardLimitRamp = 0.5f;
	[Range(0, 1)] public float reverseLimitRamp = 0.5f;
	[Range(0, 1)] public float cruiseControlRamp = 0.5f;
	[Range(0, 1)] public float autoRetarderRamp = 0.25f;
	[Range(0, 1)] public float activityRpmRamp = 0.1f;

	[Header("Settings")]
	public bool forwardSpeedLimit = false;
	public float forwardSpeedLimitKph = 10.0f;		// [kph]
	public float reverseSpeedLimitKph = 5.0f;		// [kph]
	public float cruiseControlSpeedKph = 20.0f;		// [kph]
	public float autoRetarderSpeedKph = 20.0f;		// [kph]

	[Header("Input")]
	public bool loadDumpBrakeSwitch = false;
	public bool parkingBrakeSwitch = false;
	public AutoSpeedMode autoSpeedMode = AutoSpeedMode.Off;

	// Internal variables

	Engine m_engine;
	/// <summary>
	/// Loads the engine with the motors' reaction torque, computed each update.
	/// </summary>
	TorqueInjector m_alternator;
	DirectDrive m_motorL, m_motorR;
	Gear m_reductionL, m_reductionR;

    /// <summary>
    /// 2 = reverse, 3 = neutral, 4 = forward. m_prevGearMode holds the last accepted mode so that
    /// refused changes can be reverted.
    /// </summary>
    int m_gearMode;
    int m_prevGearMode;
    float m_converterRpm;
    NorvoVia.BiasedRatio m_converterRatio = new NorvoVia.BiasedRatio();

    Steering m_steering;
	string m_telemetry;
	GUIStyle m_textStyle = new GUIStyle();


	protected override void OnInitialize ()
	{
		UpdateTextStyle();

		// Six road wheels plus the hidden alternator wheel.
		SetNumberOfWheels(7);

		if (wheelFL == null || wheelFR == null || wheelRL0 == null || wheelRR0 == null || wheelRL1 == null || wheelRR1 == null)
		{
			Debug.LogError("Missing VPWheelCollider");
			return;
		}

		// Index order is FL, FR, RL0, RL1, RR1, RR0, dummy. Indices 2 and 3 are the left rear
		// wheels and 4 and 5 are the right rear wheels, which the differential wiring below relies
		// on.
		ConfigureWheelData(wheelState[0], wheels[0], wheelFL, true);
		ConfigureWheelData(wheelState[1], wheels[1], wheelFR, true);
		ConfigureWheelData(wheelState[2], wheels[2], wheelRL0);
		ConfigureWheelData(wheelState[3], wheels[3], wheelRL1);
		ConfigureWheelData(wheelState[4], wheels[4], wheelRR1);
		ConfigureWheelData(wheelState[5], wheels[5], wheelRR0);
		ConfigureWheelData(wheelState[6], wheels[6], dummyWheel);

		dummyWheel.hidden = true;
		dummyWheel.enabled = false;

		// Create engine

		m_engine = new Engine();
		m_alternator = new TorqueInjector();

		m_engine.settings = engine;
		// Engine, alternator and dummy wheel form a chain, so the alternator torque acts as the
		// load on the engine.
		Block.Connect(wheels[6], m_alternator, m_engine);

		// Create axles

		m_motorL 		= new DirectDrive();
		m_motorR 		= new DirectDrive();
		m_reductionL	= new Gear();
		m_reductionR	= new Gear();

		var diffL 	= new Differential();
		var diffR 	= new Differential();
		diffL.settings.type = Differential.Type.Viscous;
		diffR.settings.type = Differential.Type.Viscous;
		diffL.settings.powerStiffness = 0.95f;
		diffR.settings.powerStiffness = 0.95f;
		diffL.settings.coastStiffness = 0.95f;
		diffR.settings.coastStiffness = 0.95f;
		diffL.settings.gearRatio = 1.0f;
		diffR.settings.gearRatio = 1.0f;

		// Each differential joins the two rear wheels of one side, so each motor drives one side
		// and steering can bias torque left or right.
		Block.Connect(wheels[2], diffL, 0);
		Block.Connect(wheels[3], diffL, 1);
		Block.Connect(wheels[4], diffR, 0);
		Block.Connect(wheels[5], diffR, 1);

		// The wiring on each side is motor, then reduction gear, then differential.
		Block.Connect(diffL, m_reductionL, m_motorL);
		Block.Connect(diffR, m_reductionR, m_motorR);

		// Create steering system

		m_steering = new Steering();
		m_steering.settings = steering;

		m_steering.AddWheel(wheelState[0], GetWheelLocalPosition(wheelState[0].wheelCol), Steering.SteeringMode.Steerable);
		m_steering.AddWheel(wheelState[1], GetWheelLocalPosition(wheelState[1].wheelCol), Steering.SteeringMode.Steerable);

		// Initialize controller state (neutral gear)

		m_gearMode       = 3;
		m_prevGearMode   = 3;

		data.Set(0, 6, m_gearMode);
		m_converterRpm	= 0.0f;
    }


    void ConfigureWheelData (WheelState ws, Wheel wheel, VPWheelCollider wheelCol, bool steerable = false)
	{
        ws.wheelCol	    = wheelCol;
        ws.steerable    = steerable;

        // All wheels share the same TireFriction instance, while radius and mass come from each
        // collider.
        wheel.tireFriction	= tireFriction;
        wheel.radius		= wheelCol.radius;
        wheel.mass			= wheelCol.mass;
    }


	protected override void DoUpdateBlocks ()
	{
		// Analog inputs arrive as integers scaled by 10000 and are clamped to their ranges.
		int[]	inputData	= data.Get(0);		// Input channel
		int		ignitionKey	= inputData[9];

		float	inputThrottle		= Mathf.Clamp01(inputData[1] / 10000.0f);
		float	inputBrake 			= Mathf.Clamp01(inputData[2] / 10000.0f);
		float	inputInchingBrake 	= Mathf.Clamp01(inputData[4] / 10000.0f);
		float	inputSteering 		= Mathf.Clamp(inputData[0] / 10000.0f, -1.0f, 1.0f);

		// Gears: 2 = reverse, 3 = neutral, 4 = forward

		m_gearMode = Mathf.Clamp(inputData[6], 2, 4);

        // Allow changing direction only below a speed limit

        if (m_gearMode != m_prevGearMode)
        {
			// speed is in m/s, so 0.5 kph becomes about 0.139 m/s. Forward is refused while
			// rolling backward faster than that, and reverse is refused when rolling forward.
			// Neutral is always accepted.
			if ((m_gearMode == 4 && speed < -gearChangeMaxSpeedKph / 3.6f) ||
				(m_gearMode == 2 && speed >  gearChangeMaxSpeedKph / 3.6f))
			{
				// Revert gear change. We didn't change m_prevGearMode.
				m_gearMode = m_prevGearMode;
			}
			else
			{
				m_prevGearMode = m_gearMode;
			}
        }

		// While a gear is engaged the engine is kept above the activity rpm

		float activityEngineThrottle = 0.0f;
		if (m_gearMode != 3)
		{
			// For example, at 880 rpm: (900 − 880) × 0.1 = 2, clamped to 1. At 895 rpm the result
			// is 0.5.
			activityEngineThrottle = Mathf.Clamp01((activityMinRpm - m_engine.sensorRpm) * activityRpmRamp);
			// The driver's throttle fills the remaining range: 0.5 + 0.5 × 0.4 = 0.7.
			inputThrottle = activityEngineThrottle + (1.0f - activityEngineThrottle) * inputThrottle;
		}

		// Apply speed limiters

		float speedKph = MathUtility.FastAbs(speed) * 3.6f;
		if (m_gearMode == 2)
		{
			// Throttle limited in reverse gear
			float limitedThrottle = Mathf.Clamp01(((reverseSpeedLimitKph - speedKph) * reverseLimitRamp) * 3.6f);
			inputThrottle = Mathf.Min(inputThrottle, limitedThrottle);
		}
		else if (m_gearMode == 4)
		{
			float cruiseThrottle = 0.0f;
			if (autoSpeedMode == AutoSpeedMode.Cruise)
				cruiseThrottle = Mathf.Clamp01(((cruiseControlSpeedKph - speedKph) * cruiseControlRamp) * 3.6f);

			float limitedThrottle = 1.0f;
			if (forwardSpeedLimit)
				limitedThrottle = Mathf.Clamp01(((forwardSpeedLimitKph - speedKph) * forwardLimitRamp) * 3.6f);

			// Cruise raises the throttle floor, but the forward limiter caps the result, so the
			// limiter wins.
			inputThrottle = Mathf.Min(Mathf.Max(inputThrottle, cruiseThrottle), limitedThrottle);
		}

        // Automatic retarder

        if (m_gearMode != 2)
        {
            if (autoSpeedMode == AutoSpeedMode.Retarder)
            {
                // For example, at 20.5 kph: 0.5 × 0.25 × 3.6 = 0.45. From about 21.1 kph upward
                // the result saturates at 1.
                float autoRetarder = Mathf.Clamp01(((speedKph - autoRetarderSpeedKph) * autoRetarderRamp) * 3.6f);
                inputBrake = Mathf.Max(inputBrake, autoRetarder);
            }
        }

        // Split between retarder and service brakes

        float serviceFactor = Mathf.InverseLerp(0.0f, serviceToRetarderRange, inputInchingBrake);
		// For example, an inching pedal at 0.85 gives InverseLerp 0.5 × 0.5, which is 0.25
		// retarder demand.
		if (inputInchingBrake > serviceToRetarderRange)
		{
			float serviceRetarderBrake = Mathf.InverseLerp(serviceToRetarderRange, 1.0f, inputInchingBrake) * maxServiceToRetarderInput;
			inputBrake = Mathf.Max(inputBrake, serviceRetarderBrake);
		}

		bool retarder = (inputBrake > 0.05f);
		bool service  = (inputInchingBrake > 0.05f);

		// Engine

		m_engine.ignitionInput	= ignitionKey;
		// Any braking drops the engine back to the activity throttle alone, which is 0 in neutral.
		m_engine.throttleInput	= (retarder || service) ? activityEngineThrottle : inputThrottle;

		// Motors/generation

		m_motorL.maxRpm = float.PositiveInfinity;
		m_motorR.maxRpm = float.PositiveInfinity;

		// Motors only receive input while the engine is working; their torque is bounded each step
		// by maxMotorTorque.
		m_motorL.motorInput = m_engine.sensorWorking ? 1.0f : 0.0f;
        m_motorR.motorInput = m_motorL.motorInput;

        m_reductionL.ratio	= motorReductionRatio;
		m_reductionR.ratio	= motorReductionRatio;

		// Compute the converter operating mode

		// -1 = reverse, 0 = neutral, 1 = forward
		int convMode = m_gearMode - 3;

		// In neutral gear the retarder acts in the current direction of motion,
		// fading in with the speed.
		if (convMode == 0 && retarder)
		{
			// Neutral retarding picks its direction from the motion, and zero speed counts as
			// forward. inputThrottle is reused below as a retarder fade-in factor, rising from 0
			// at 2.5 kph to 1 at 5 kph with the defaults.
			convMode = (speed >= 0.0f) ? 1 : -1;

			inputThrottle = inputBrake * Mathf.InverseLerp(retarderToLoadDumpSpeedKph * 0.5f,
														   retarderToLoadDumpSpeedKph, speedKph);
		}
		else inputThrottle = 1.0f;

		// Reference reverse and forward gear ratios to motor rpm
		float motorRpm = (m_motorL.angularVelocity + m_motorR.angularVelocity) * 0.5f * Block.WToRpm;
		// For example, a motor speed of 1650 rpm gives a ratio of 0.5 on the 300–3000 range.
		float rpmRatio = Mathf.InverseLerp(converterMinRpm, converterMaxRpm, MathUtility.FastAbs(motorRpm));

		// Converter ratio depends on the motor rpm and is signed by the operating mode
		float converterRatio = m_converterRatio.BiasedLerp(converterRatioAtMinRpm, converterRatioAtMaxRpm,
														   rpmRatio, converterCurveBias) * convMode;

		// Virtual flywheel rpm
		m_converterRpm = motorRpm * converterRatio * converterMultiplier;

		// While the engine runs the converter can't be slower than the electric minrpm

		float converterMinimum = Mathf.Min(m_engine.sensorRpm, electricMinRpm);

		// A negative converter rpm (reverse) is subtracted from the minimum: 880 + (−200) gives
		// 680. A positive converter rpm is floored at the minimum.
		float transmissionOutRpm = m_converterRpm < 0.0f ? converterMinimum + m_converterRpm :
														   Mathf.Max(m_converterRpm, converterMinimum);

		// And slip with the engine

		float transmissionSlip = (m_engine.sensorRpm - transmissionOutRpm) / transmissionMaxSlipRpm * inputThrottle;

		// This is the engine's available torque at its current rpm, reduced by the conversion
		// efficiency.
		float electricTorque	= m_engine.CalculateTorque(m_engine.sensorRpm) * electricEfficiency;
		// Slip is clamped to ±1. For example, an engine at 1100 rpm against 900 rpm output gives
		// 200/200 = 1, which is full torque. An engine slower than the output gives negative
		// current.
		float motorCurrent 		= Mathf.Clamp(transmissionSlip, -1.0f, 1.0f) * electricTorque;

		// Torque parcialization when steering
		float wheelSteer = inputSteering * Mathf.Clamp01(steerTorqueTransfer) * 0.5f + 0.5f;

		float steerL, steerR;
		// Compares the direction of rotation with the direction of the current to decide which
		// side receives the larger share.
		if (Mathf.Sign(motorRpm) == Mathf.Sign(motorCurrent))
		{
			steerL = wheelSteer;
			steerR = 1.0f - wheelSteer;
		}
		else
		{
			// Swap the distribution when the motor torque opposes the rotation
			steerL = 1.0f - wheelSteer;
			steerR = wheelSteer;
		}

		// converterRatio carries the gear sign and is 0 when convMode is 0, so neutral without
		// retarder gives no motor torque.
		m_motorL.maxMotorTorque = motorCurrent * converterRatio * steerL;
		m_motorR.maxMotorTorque = motorCurrent * converterRatio * steerR;

		// Alternator
		if (convMode != 0)
			m_alternator.torque = -(m_motorL.torque + m_motorR.torque) / converterRatio / electricEfficiency * Mathf.Max(1.0f, transmissionSlip);
		else
			m_alternator.torque = 0.0f;

        // Brakes

		// The pedal range for the retarder grows with the speed. The rest of the pedal travel
		// applies the load dump brake.

		float retarderRange = Mathf.Lerp(retarderToLoadDumpPedalRange, 1.0f, speedKph / retarderToLoadDumpSpeedKph);

		// For example, at standstill the range is 0.7. A pedal at 0.85 gives full retarder and
		// (0.85 − 0.7) / 0.3 = 0.5 load dump. From 5 kph upward the range is 1 and the pedal gives
		// no load dump.
		float retarderBrake = Mathf.Clamp01(inputBrake / retarderRange);
		float loadDumpBrake = (inputBrake > retarderRange) ? (inputBrake - retarderRange) / (1.0f - retarderRange) : 0.0f;

		// Retarder effectiveness ramps from 100 to 1200 motor rpm.
		float retarderRatio = Mathf.InverseLerp(retarderMinRpm, retarderMaxRpm, MathUtility.FastAbs(motorRpm));

		// FastAbs keeps the brake torque positive in either direction. converterRatio zeroes it in
		// neutral without retarder, and inputThrottle applies the neutral fade-in.
		float retarderTorque = MathUtility.FastAbs(retarderBrake * electricTorque * converterRatio *
												   motorReductionRatio * retarderRatio * retarderMultiplier * inputThrottle);

		// The retarder torque is split equally across the four driven rear wheels.
		wheels[2].AddBrakeTorque(retarderTorque * 0.25f);
		wheels[3].AddBrakeTorque(retarderTorque * 0.25f);
		wheels[4].AddBrakeTorque(retarderTorque * 0.25f);
		wheels[5].AddBrakeTorque(retarderTorque * 0.25f);

		// Service brakes

		float frontBrakeTorque = frontServiceBrakeTorque * serviceFactor;
		// Each front wheel receives half of the front torque.
		wheels[0].AddBrakeTorque(frontBrakeTorque * 0.5f);
		wheels[1].AddBrakeTorque(frontBrakeTorque * 0.5f);

		// With the ignition off (negative key) load dump is zero; the switch gives full load dump,
		// and otherwise the pedal's load dump part is used.
		float loadDump      = (ignitionKey < 0) ? 0.0f													   : // No ignition
							  loadDumpBrakeSwitch														 ? // Brake switch
							  1.0f																		 :
							  loadDumpBrake; 															  // Pedal

		float handbrake     = parkingBrakeSwitch														 ? 1.0f : 0.0f;

		// The strongest of service, load dump and parking demand sets the rear brakes.
		float rearBrakeFactor = Mathf.Max (serviceFactor, Mathf.Max(loadDump, handbrake));
		float rearBrakeTorque = rearBrakeFactor * rearServiceBrakeTorque;

		// Each of the four rear wheels receives half of the rear torque.
		wheels[2].AddBrakeTorque (rearBrakeTorque * 0.5f);
		wheels[3].AddBrakeTorque (rearBrakeTorque * 0.5f);
		wheels[4].AddBrakeTorque (rearBrakeTorque * 0.5f);
		wheels[5].AddBrakeTorque (rearBrakeTorque * 0.5f);

		// Steering

		m_steering.steerInput = inputSteering;
		m_steering.DoUpdate();

		// Telemetry

		if (showTelemetry)
		{
			// The text is built only while telemetry is shown; OnGUI draws the latest string.
			m_telemetry = string.Format(
				"Left motor (rpm):       {0,4:0.}\nRight motor (rpm):      {1,4:0.}\nCombined:               {2,4:0.}  ({3})\n" +
				"Converter ratio:      {4,6:0.000}\nConverter rpm:         {5,5:0.}\nAleternator field rpm: {6,5:0.}\n" +
				"Transmission slip:    {7,6:0.000}\nAlternator torque:    {8,6:0.}\nElectric torque:      {9,6:0.}\n" +
				"Left wheel torque:    {10,6:0.}  ({11})\nRight wheel torque:   {12,6:0.}  ({13})\n\n" +
				"Retarder ratio:          {14,6:0.000}\nRetarder brake torque:{15,9:0.}\nFront brake torque:   {16,9:0.}\nRear brake torque:    {17,9:0.}\n",
					m_motorL.angularVelocity * Block.WToRpm, m_motorR.angularVelocity * Block.WToRpm,
						motorRpm, rpmRatio.ToString("0%"), converterRatio, m_converterRpm, transmissionOutRpm,
							transmissionSlip, m_alternator.torque, motorCurrent,
								m_motorL.torque, steerL.ToString("0%"), m_motorR.torque, steerR.ToString("0%"),
									retarderRatio, retarderTorque, frontBrakeTorque, rearBrakeTorque);
		}
    }


    protected override void DoUpdateData ()
	{
		// Values are published as integers scaled by 1000.
		int[] outputData		= data.Get(1);		// Vehicle channel

		outputData[0] = (int)(speed * 1000.0f);		// Speed

		outputData[1] = (int)(m_engine.sensorRpm * 1000);		// Engine rpm

		outputData[2] = m_engine.sensorStalled ? 1 : 0;
		outputData[3] = m_engine.sensorWorking ? 1 : 0;
		outputData[4] = m_engine.sensorStarting ? 1 : 0;
		outputData[5] = m_engine.sensorRpmLimiter ? 1 : 0;

		outputData[7] = (int)(m_engine.sensorFlywheelTorque * 1000);
        outputData[8] = (int)(m_engine.sensorPower * 1000);

        // A negative engine load is published as −1 instead of being scaled.
        outputData[6] = m_engine.sensorLoad < 0.0f ? -1 : (int)(m_engine.sensorLoad * 1000);

        outputData[9]  = (int)(m_engine.sensorFuelRate * 1000);
        outputData[21] = (int)(m_engine.CalculateInstantFuelConsumption(speed) * 1000);

        outputData[13] = m_gearMode;

		outputData[16] = (int)(m_converterRpm * 1000);

		int[] vehicleInputData = data.Get(0);
        // Writing the accepted gear back means a refused change shows up on the input channel.
        vehicleInputData[6] = m_gearMode;
    }


	void OnGUI ()
	{
		if (showTelemetry)
		{
			float width  = 260.0f;
			// The box height fits 16 text lines plus padding.
			float height = 16 * m_textStyle.lineHeight + (8 + 16) + 12;

			// A negative position anchors the box to the right or bottom edge of the screen.
			float xpos = (telemetryPosition.x < 0.0f) ? Screen.width  + telemetryPosition.x - width : telemetryPosition.x;
			float ypos = (telemetryPosition.y < 0.0f) ? Screen.height + telemetryPosition.y - height : telemetryPosition.y;

			Rect r = new Rect(xpos, ypos, width, height);
			GUI.Box(r, "Diesel-Engine controller");
			r.x += 8;
			r.y += 3 * 8;
			GUI.Label(r, m_telemetry, m_textStyle);
		}
	}



	/// <summary>
	/// The style is set only at initialization, so changing font afterward needs another call.
	/// </summary>
	void UpdateTextStyle ()
	{
		m_textStyle.font      = font;
		m_textStyle.fontSize  = 10;
		m_textStyle.normal.textColor  = Color.white;
    }


	/// <summary>
	/// Axle 0 maps to wheel indices 0–1 and axle 1 to 2–5, with the position clamped into range.
	/// For example, position 5 on axle 1 becomes 3 and returns index 5. Other axles return −1.
	/// </summary>
	public override int GetWheelIndex (int axle, WheelPos position = WheelPos.Default)
	{
		switch (axle)
		{
			case 0:		// Steer
			{
				int pos = (int)position;
				if (pos < 0) pos = 0;
				else if (pos >= 2) pos = 1;
				return pos;
			}
			case 1:		// Drive
			{
				int pos = (int)position;
				if (pos < 0) pos = 0;
				else if (pos >= 4) pos = 3;
				return pos + 2;
			}
		}

		return -1;
	}


	public override int GetAxleCount ()
	{
		return 2;
	}


	/// <summary>
	/// The hidden alternator wheel is not counted in any axle.
	/// </summary>
	public override int GetWheelsInAxle (int axle)
	{
		switch (axle)
		{
			case 0:		return 2;
			case 1:		return 4;
		}

		return 0;
	}


	/// <summary>
	/// Only the engine and its settings are exposed; any other type returns null.
	/// </summary>
	public override object GetInternalObject (System.Type type)
	{
		if (type == typeof(Engine))
			return m_engine;

		if (type == typeof(Engine.Settings))
			return engine;

		return null;
	}
}

} // namespace VehiclePhysics.Specialized
