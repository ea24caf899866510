/*
 * Models a motor that drives one output shaft, choosing each torque pass between a drive curve and
 * a brake curve. CheckConnections stores the output connection, and every other member reads it,
 * so it has to run first. Shaft speed comes from the output's L / I, converted to rpm. When
 * motorInput is outside ±0.01, scaled drive torque is applied; otherwise brake torque opposes the
 * rotation. sensorLoad is positive while driving and negative while braking.
 */
using UnityEngine;
using NorvoVia;


namespace VehiclePhysics
{
public class ElectricMotorLegacy : Block {

	[System.Serializable]
	public class Settings {
		public float				maxDriveTorque = 800.0f;
		public float				maxBrakeTorque = 100.0f;

		public Vector2				d0 = new Vector2(0.0f, 0.25f);
		public Vector2				d1 = new Vector2(1500.0f, 1.0f);
		public Vector2				d2 = new Vector2(7000.0f, 1.0f);
		public Vector2				d3 = new Vector2(11700.0f, 0.0f);
		[Range(0, 1)] public float	a = 0.6f;
		[Range(0, 1)] public float	b;
		[Range(0, 1)] public float	c;
		[Range(0, 1)] public float	d;
		[Range(0, 1)] public float	e = 0.6f;
		[Range(0, 1)] public float	f;

		public Vector2				b0 = new Vector2(0.0f, 0.0f);
		public Vector2				b1 = new Vector2(1000.0f, 1.0f);
		[Range(0, 1)] public float	g;
		[Range(0, 1)] public float	h;

		// Evaluate drive curve to compute torque factor

		public float EvaluateDriveCurve( float rpm )
		{
			// The sign is dropped, so reverse rotation reads the same curve.
			rpm = MathUtility.FastAbs(rpm);

			if (rpm < d0.x)
				return d0.y;

			if (rpm < d1.x)
				return MathUtility.TangentLerp(d0.x, d0.y, d1.x, d1.y, a, b, rpm);

			if (rpm < d2.x)
				return MathUtility.TangentLerp(d1.x, d1.y, d2.x, d2.y, c, d, rpm);

			if (rpm < d3.x)
				return MathUtility.TangentLerp(d2.x, d2.y, d3.x, d3.y, e, f, rpm);

			// Above d3.x the curve holds d3.y. With the defaults that is 0, so no drive torque is
			// produced past 11700 rpm.
			return d3.y;
		}

		public float EvaluateBrakeCurve( float rpm )
		{
			rpm = MathUtility.FastAbs(rpm);

			if (rpm < b0.x)
				return b0.y;

			if (rpm < b1.x)
				return MathUtility.TangentLerp(b0.x, b0.y, b1.x, b1.y, g, h, rpm);

			return b1.y;
		}
	};

	public int					direction = 1;
	public Settings				settings = new Settings();	// Editable engine parameters

	// Exposed inputs

	public float				motorInput;

	// Private stuff

	private Connection			m_output;
	private float				m_sensorLoad = 0.0f;

	public float angularVelocity
	{
		get { return m_output.L / m_output.I; }
	}

	public float torque
	{
		get { return m_output.outTd; }
	}

	public float sensorLoad
	{
		get { return m_sensorLoad; }
	}

	protected override void Initialize()
	{
		SetInputs(0);
		SetOutputs(1);
	}

	public override bool CheckConnections()
	{
		m_output = outputs[0];
		return m_output != null;
	}


	public override void EvaluateTorqueDownstream()
	{
		// Utilize output angular velocity to evaluate the torque factor curves

		float rpm = m_output.L / m_output.I * WToRpm;
		float torqueFactor;

		if (MathUtility.FastAbs(motorInput) > 0.01f)
		{
			torqueFactor	= settings.EvaluateDriveCurve(rpm) * settings.maxDriveTorque;
			m_output.outTd	= torqueFactor * motorInput;						// Driving mode
			// The load equals |motorInput| clamped to 0..1. For example, with motorInput 0.5 and
			// torqueFactor 800, outTd is 400 and the load is 0.5.
			m_sensorLoad	= torqueFactor > 0 ? Mathf.Clamp01(MathUtility.FastAbs(m_output.outTd / torqueFactor)) : 0;
		}
		else
		{
			torqueFactor	= settings.EvaluateBrakeCurve(rpm) * settings.maxBrakeTorque;
			// Sign(-L) makes the brake torque act against the output's current angular momentum.
			m_output.outTd	= torqueFactor * Mathf.Sign(-m_output.L);			// Braking mode
			// The negative load is the brake torque's magnitude as a fraction of maxBrakeTorque,
			// which is the brake curve's value clamped to 0..1.
			m_sensorLoad	= settings.maxBrakeTorque > 0 ? -Mathf.Clamp01(MathUtility.FastAbs(m_output.outTd / settings.maxBrakeTorque)) : 0;
		}
	}

} // class ElectricMotorLegacy
} // namespace VehiclePhysics
