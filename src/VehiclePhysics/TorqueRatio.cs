namespace VehiclePhysics
{
public class TorqueRatio : Block {

	// Exposed inputs

	public float				ratio = 1.0f;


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
		// Reaction torque going upstream gets the same factor as drive torque going downstream.
		// With ratio 2, a drive torque of 100 leaves as 200.
		m_input.Tr = m_output.Tr * ratio;
	}

	public override void EvaluateTorqueDownstream()
	{
		m_output.outTd = m_input.outTd * ratio;
	}

} // class TorqueRatio
} // namespace VehiclePhysics
