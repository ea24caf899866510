using UnityEngine;
using NorvoVia;


namespace VehiclePhysics
{
public class ParkingLock : Block {

	// Exposed inputs

	public bool					parkModeInput;							// Use to engage/disengage park mode
	public float				stateVehicleThrottle;					// Vehicle input: VehicleController.state.throttle
	public float				stateVehicleBrake;						// Vehicle input: VehicleController.state.brake

	// Exposed readonly sensors

	public bool					sensorParkMode				{ get { return m_parkMode; } }
	public bool					sensorCanEngageParkMode		{ get { return CanEngageParkMode(); } }
	public bool					sensorCanDisengageParkMode	{ get { return CanDisengageParkMode(); } }

	// Exposed settings

	public float				maxRpm					= 0.3f;				// Max. axle rpms to allow engaging park mode
	public float				throttleThreshold		= 0.1f;				// Max. throttle to engage park mode or allow disengaging it
	public float				brakeThreshold			= 0.6f;				// Min. brake to engage park mode or allow disengaging it

	// Private stuff

	private Connection			m_input;
	private Connection			m_output;

	// Inertia applied upstream in park mode to hold the vehicle in place.
	private float				I						= 0.001f;

	// State

	private float				L;
	private float				T;

	private bool				m_parkMode;


	protected override void Initialize()
	{
		SetInputs(1);
		SetOutputs(1);
	}

	public override bool CheckConnections()
	{
		m_input = inputs[0];
		m_output = outputs[0];
		return m_output != null;
	}


	/// <summary>
	/// Engaging needs brake, low throttle and near standstill. Disengaging skips the speed check.
	/// At most one transition happens per step.
	/// </summary>
	public override void PreStep()
	{
		// Enter park mode
		// Exit park mode

		if (!m_parkMode  &&  parkModeInput  &&  CanEngageParkMode())
			m_parkMode = true;
		else
		if (m_parkMode  &&  !parkModeInput  &&  CanDisengageParkMode())
			m_parkMode = false;
	}


	public override void GetState(ref State S)
	{
		S.L = L;
	}


	public override void SetSubstepState(State S)
	{
		L = S.L;
	}


	public override void ComputeStateUpstream()
	{
		if (m_input != null)
		{
			if (m_parkMode)
			{
				// Park mode -- Apply temporary inertia to prevent vehicle from rolling

				m_input.L = L;
				// Upstream parts see only this small inertia and zero reaction torque, so they
				// spin free of the held wheels.
				m_input.I = I;
				m_input.Tr = 0.0f;
			}
		else
			{
				// Normal mode -- Do nothing special

				m_input.L = m_output.L;
				m_input.I = m_output.I;
				m_input.Tr = m_output.Tr;
			}
		}
	}


	public override void EvaluateTorqueDownstream()
	{
		if (m_parkMode)
		{
			// Park mode -- Block input torque and produce torque to oppose rotation

			T = m_input != null ? m_input.outTd : 0.0f;
			// Cancels all output momentum in one step plus its reaction torque. For example, L =
			// 0.05 and dt = 0.01 give -5.
			m_output.outTd = -m_output.L / Solver.deltaTime - m_output.Tr;
		}
		else
		{
			// Normal mode -- Do nothing special, but evaluate torque deviation

			m_output.outTd = m_input != null ? m_input.outTd : 0.0f;

			// Upstream speed is rescaled to this part's inertia. T then pulls L to it in one step,
			// so park mode starts from the current speed.
			float sL = m_input != null ? I * m_input.L / m_input.I : L;
			T = (sL - L) / Solver.deltaTime;
		}
	}


	public override void GetSubstepDerivative(ref Derivative D)
	{
		D.T = T;
	}


	public override void SetState(State S)
	{
		L = S.L;
	}


	private bool CanEngageParkMode()
	{
		float rpm = m_output.L / m_output.I * WToRpm;

		// The comparisons are strict, so a brake of exactly 0.6 does not engage park mode.
		return stateVehicleBrake > brakeThreshold && stateVehicleThrottle < throttleThreshold && MathUtility.FastAbs(rpm) < maxRpm;
	}


	private bool CanDisengageParkMode()
	{
		return stateVehicleBrake > brakeThreshold && stateVehicleThrottle < throttleThreshold;
	}

} // class ParkingLock
} // namespace VehiclePhysics
