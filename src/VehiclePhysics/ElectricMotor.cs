using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using NorvoVia;

namespace VehiclePhysics
{

public class ElectricMotor : Block
{
	// Outputs:
	//  - Mechanical torque
	//
	// Inputs:
	//  - Registered input gear value
	//  - Throttle input
	//
	// Features:
	//  - Torque lookup based on RPM range
	//  - Simple mechanical model with inertias
	//  - Regenerative braking

	[Serializable]
	public class Settings
	{
		public float  inertia = 0.2f;
		public float  mu1 = 2.0f;
		public float  mu2;
		public float  mu3;

		public float  maxRpm = 20000;			// RPM above which no power output is possible
		public float  maxPower = 250.0f;		// [kW]
		public float  minPower = -250.0f;		// [kW]
		public float  liftOffPower = -15f;
		public float  maxTorque = 320.0f;		// [Nm]
		public float  minTorque = -200.0f;		// [Nm]
		[Range(0.02f, 1.00f)]
		public float  clutch = 0.15f;			// used in GetElectricalTorque
		[Range(0.00f, 1.00f)]
		public float  limiter = 0.98f;			// constant current limiter (parallels the limiterInput field)
		public float  brakeGain = 2.0f;			// [Nm/kPa]

		[Range(0.1f, 1.00f)]
		public float  efficiencyZeroRpm = 0.78f;	// efficiency at 0 rpm    	[-]
		[Range(0.1f, 1.00f)]
		public float  efficiencyPeak = 0.965f;    // efficiency peak at efficiencyPeakRpm 	[-]
		public float  efficiencyPeakRpm = 15000;   // efficiency peak rpm            	[rpm]

		public (float min, float max) GetElectricalTorqueRange(float rpm)
		{
			float rpmAbs = MathUtility.FastAbs(rpm);
			// At 0 rpm the power term becomes infinite, so maxTorque wins.
			float torqueMax = Mathf.Min( maxTorque, maxPower * 1000.0f / (rpmAbs * RpmToW) );

			return (Mathf.Max(minTorque, minPower * 1000.0f / (rpmAbs * RpmToW)), torqueMax);
		}

		// RESULT [Nm]
		public float GetElectricalTorque(float rpm, float throttleInput, float brakePressure, float currentLimiter = 1.0f)
		{
			// Power terms are evaluated at no less than clutchOn rpm, so they stay finite near
			// standstill. With the defaults that is 20000 * 0.15 = 3000 rpm.
			float clutchOn = maxRpm * clutch;
			float w = Mathf.Max(rpm, clutchOn) * RpmToW;

			float currentLimit = Mathf.Min(limiter, currentLimiter);

			// Power falls from maxPower to zero over the last 2% of maxRpm below the limit. With
			// 20000 rpm and limiter 0.98, full power holds to 19200 rpm and none is left at 19600.
			// Throttle 0 gives liftOffPower (coast regen), throttle 1 gives maxPower, and the
			// brake removes brakeGain Nm per kPa.
			float maxTorque = MathUtility.Max
				(
					minTorque,
					minPower * 1000.0f / w,	
					MathUtility.Min
					(
						this.maxTorque,
						Mathf.Min(Mathf.Max(0.0f, (maxRpm * currentLimit - rpm) / (maxRpm * 0.02f) * maxPower), maxPower) * 1000.0f / w,
						(liftOffPower + throttleInput * (maxPower - liftOffPower)) * 1000.0f / w - brakePressure * brakeGain)
				);

			return maxTorque;
		}

		// RESULT [0 < x <= 1] Efficiency is efficiencyPeak at and above 'efficiencyPeakRpm'
		public float GetEfficiencyFactor(float rpm)
		{
			float rpmMax = efficiencyPeakRpm;

			// Cubic rising from efficiencyZeroRpm at 0 rpm to efficiencyPeak at efficiencyPeakRpm,
			// then flat. At 7500 rpm: 0.965 - 0.125 * 0.185 ≈ 0.942.
			return efficiencyPeak + Mathf.Pow((Mathf.Min(rpm, rpmMax) - rpmMax) / rpmMax, 3) * (efficiencyPeak - efficiencyZeroRpm);
		}
	}

	[Serializable]
	public struct StateVars
	{
		public float  L;						// [rad kg/s]
		public float  Treaction;				// [Nm] Reaction torque from rotor for upstream block

		// Last time the torque limiter was active. Set in PostStep().
		public float  torqueLimitActivationTime;
	}

	// Can be safely modified during runtime - doesn't generate GC
	public Settings  settings = new Settings();
	public int       gearInput;
	public float     throttleInput;
	public float     limiterInput = 1.0f;
	public float		brakePressure = 0.0f;			// Immediate state
	public float     limitRpmTarget = 1000.0f;		// [rpm]
	public float     damping = 1.0f;					// [-]
	public bool      limitRpm;						// Immediate state

	// Block state
	private StateVars 	m_stateVars = new StateVars { L = 0.0f, Treaction = 0.0f, torqueLimitActivationTime = -1.0f };

	// Internal values - temp from EvaluateTorqueDownstream to GetSubstepDerivative due to the half-time evaluation
	//
	float T;
	float Tr;

	// Connections
	Connection m_output;

	// Sensors
	Sensor m_sensorRpm;
	Sensor m_sensorLoad;
	Sensor m_sensorEfficiency;
	Sensor m_sensorElectricalPower;		// [W]
	Sensor m_sensorElectricalTorque;	// [Nm]
	Sensor m_sensorMechanicalTorque;	// [Nm]
	Sensor m_sensorStatorTorque;		// [Nm]
	Sensor m_sensorRotorTorque;			// [Nm]
	bool m_sensorTorqueLimited;

	// Debug
	public float sensorRpm { get { return m_sensorRpm.value; } }
	public float sensorLoad { get { return m_sensorLoad.value; } }
	public float sensorEfficiency { get { return m_sensorEfficiency.value; } }
	public float sensorElectricalPower { get { return m_sensorElectricalPower.value; } }
	public float sensorElectricalTorque { get { return m_sensorElectricalTorque.value; } }
	public float sensorMechanicalTorque { get { return m_sensorMechanicalTorque.value; } }
	public float sensorStatorTorque { get { return m_sensorStatorTorque.value; } }
	public float sensorRotorTorque { get { return m_sensorRotorTorque.value; } }
	public bool sensorTorqueLimited { get { return m_torqueLimited; } }

	bool m_torqueLimited;

	protected override void Initialize ()
	{
		// Configure the parent class
		SetInputs(0);
		SetOutputs(1);
		m_stateVars = new StateVars();
	}

	public override bool CheckConnections ()
	{
		m_output = outputs[0];

		return (m_output != null);
	}

	public override void PreStep ()
	{
		// Clear sensors
		m_sensorRpm.Reset();
		m_sensorLoad.Reset();
		m_sensorEfficiency.Reset();
		m_sensorElectricalPower.Reset();
		m_sensorElectricalTorque.Reset();
		m_sensorMechanicalTorque.Reset();
		m_sensorStatorTorque.Reset();
		m_sensorRotorTorque.Reset();
		// Cleared each step so PostStep only refreshes the timer on steps that clamped.
		m_sensorTorqueLimited = false;
	}

	public override void GetState (ref State S)
	{
		S.L = m_stateVars.L;
		S.Lr = 0.0f;						// unused
	}

	public override void SetSubstepState (State S)
	{
		// Parable: L(t + h/2) = L(t) + h/2 * dL/dt
		m_stateVars.L = S.L;
	}

	public override void EvaluateTorqueDownstream ()
	{
		bool reduceTorque = true;

		float W = m_stateVars.L / settings.inertia;				// [rad/s]
		float rpm = W * WToRpm;
		// Holds absolute rpm, not rad/s.
		float Wabs = MathUtility.FastAbs(rpm);

		// Get the available electrical torque range for this rpm

		(float electricalTorqueMin, float electricalTorqueMax) = settings.GetElectricalTorqueRange(Wabs);

		float electricalEfficiency;

		// Compute the Electrical Torque Td

		float Td;
		float rotorForwardTorque;
		float regenerativeTorque;
		float load;

		if (gearInput != 0)
		{
			Td = settings.GetElectricalTorque(Wabs, throttleInput, brakePressure, limiterInput);
			electricalEfficiency = settings.GetEfficiencyFactor(Wabs);
			// Motoring loses torque to efficiency; regen needs more mechanical torque for the same
			// electrical torque.
			rotorForwardTorque = Td >= 0.0f ? Td * electricalEfficiency : Td / electricalEfficiency;

			// Simple implementation of constant RPM (actually constant engine speed difference at output)

			if (limitRpm)
			{
				float gearSign = Mathf.Sign(gearInput);
				// In rpm.
				float outputW = m_output.L / m_output.I * WToRpm;

				float relativeWtoTarget = rpm - outputW;
				float Ttarget = (limitRpmTarget * gearSign + relativeWtoTarget) * RpmToW * settings.inertia;

				float TlimitStart = m_stateVars.L;
				// Torque that takes L to Ttarget in one step, less the reaction torque, signed by
				// gear direction. Ttarget is an angular momentum.
				float Tlim = ((Ttarget - TlimitStart) / Solver.deltaTime - m_stateVars.Treaction) * gearSign;

				if (rotorForwardTorque > Tlim)
				{
					float minT = electricalTorqueMin / electricalEfficiency;
					float maxT = electricalTorqueMax * electricalEfficiency;

					// Mechanical bounds: min divided, max multiplied by efficiency, as in the
					// forward conversion.
					rotorForwardTorque = Mathf.Clamp(Tlim, minT, maxT);
					Td = rotorForwardTorque >= 0.0f ? rotorForwardTorque / electricalEfficiency : rotorForwardTorque * electricalEfficiency;

					m_sensorTorqueLimited |= reduceTorque;
				}
			}

			// Fraction of the range available at this rpm; non-negative here.
			load = Td >= 0.0f ? Td / electricalTorqueMax : -Td / electricalTorqueMin;
		}
		else
		{
			Td = 0.0f;
			rotorForwardTorque = 0.0f;
			electricalEfficiency = 0.0f;
			load = 0.0f;
		}

		// Braking torque can be generated when MT < 0. Generated electrical torque can never surpass the maximum torque generated by the electrical side.
		if (Td < 0.0f)
		{
			// Regen may at most cancel the rotor's momentum in one step (-L/dt minus the reaction
			// torque), so braking never reverses rotation.
			rotorForwardTorque = Mathf.Clamp(-m_stateVars.L / Solver.deltaTime - m_stateVars.Treaction, rotorForwardTorque, -rotorForwardTorque);
			Td = rotorForwardTorque * electricalEfficiency;
			// Regen load is negative, since electricalTorqueMin is negative.
			load = MathUtility.FastAbs(Td) / electricalTorqueMin;
		}
		else if (gearInput < 0)
		{
			// Inverted model for reverse
			Td = -Td;
			rotorForwardTorque = -rotorForwardTorque;
		}


		// viscous_friction 	= mu1 + rotor_speed * mu2
		// mechanical_friction 	= rotor_speed^2 * mu3  (use for windage mostly)
		// torque_friction     	= (viscous_friction + mechanical_friction) * sign(-rotor_speed) * Min(1.0, fabs(rotor_speed))
		float viscousFriction = settings.mu1 + Wabs * (settings.mu2 + settings.mu3 * Wabs);
		// Clamp01 fades friction to zero below 1 rpm, so it cannot flip sign around standstill.
		float torqueFriction = viscousFriction * Mathf.Sign(-W) * Mathf.Clamp01(Wabs);

		// Estimate of forward torque acting upon mechanical inertias
		float forwardTorque = rotorForwardTorque + torqueFriction;

		// Esimate of post-damped output torque from which we isolate the locking torque
		float outputTorqueDamped = ComputeLockingTorque(forwardTorque, Solver.deltaTime);

		// Final torques
		m_output.outTd = outputTorqueDamped;
		// Consumed by GetSubstepDerivative, so this method must run first in each substep.
		T = forwardTorque - outputTorqueDamped;
		// The part of T excluding motor torque: friction minus locking torque.
		Tr = T - rotorForwardTorque;

		// Debug
		m_sensorRpm.Add(rpm);

		m_sensorLoad.Add(load);
		m_sensorEfficiency.Add(electricalEfficiency);
		m_sensorElectricalPower.Add(Td * rpm * RpmToW);
		m_sensorElectricalTorque.Add(Td);
		m_sensorMechanicalTorque.Add(rotorForwardTorque);
		m_sensorStatorTorque.Add(forwardTorque);
		m_sensorRotorTorque.Add(outputTorqueDamped);
	}

	public override void GetSubstepDerivative (ref Derivative D)
	{
			D.T  		= T;
			D.Tr 		= Tr;
		}

	public override void SetState (State S)
	{
		m_stateVars.L = S.L;
		// Average reaction torque over the step, from its accumulated momentum.
		m_stateVars.Treaction = S.Lr / Solver.deltaTime;
	}

	public override void PostStep ()
	{
		// Timers
		if (m_sensorTorqueLimited)
			m_stateVars.torqueLimitActivationTime = Solver.time;

		// Stays true for 0.25 s after the last step in which the limiter clamped.
		m_torqueLimited = (Solver.time - m_stateVars.torqueLimitActivationTime < 0.25f);
	}

	float ComputeLockingTorque (float statorTorque, float dt)
	{
		float B = (settings.inertia + m_output.I) * dt;
		// Torque that brings rotor and output to a common speed after dt. The output's momentum is
		// advanced by its own Tr scaled by damping.
		return 1.0f / B * (m_output.I * (m_stateVars.L + statorTorque * dt) - settings.inertia * (m_output.L + m_output.Tr * damping * dt));
	}
}

} // namespace VehiclePhysics
