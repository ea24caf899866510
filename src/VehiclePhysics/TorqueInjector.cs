/*
 * Passes the shaft state upstream unchanged and adds the torque field to the torque flowing
 * downstream. CheckConnections requires both connections, because both passes dereference them.
 */
namespace VehiclePhysics
{
public class TorqueInjector : Block {

	// Exposed inputs

	public float				torque;

	// Private stuff

	private Connection			m_input;
	private Connection			m_output;

	protected override void Initialize()
	{
		SetInputs(1);
		SetOutputs(1);
	}

	public override bool CheckConnections()
	{
		m_input = inputs[0];
		m_output = outputs[0];
		return m_input != null  &&  m_output != null;
	}

	public override void ComputeStateUpstream()
	{
		m_input.L = m_output.L;
		m_input.I = m_output.I;
		m_input.Tr = m_output.Tr;
	}

	public override void EvaluateTorqueDownstream()
	{
		// For example, 100 arriving with torque 20 leaves as 120. A negative torque subtracts.
		m_output.outTd = m_input.outTd + torque;
	}

} // class TorqueInjector
} // namespace VehiclePhysics
