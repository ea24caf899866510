/*
 * Measures how long the swing of ExcavatorLoaderControl takes to advance a set number of whole
 * swing-position units at full input, then how long and how far it coasts after the input is
 * released. It disables ExcavatorLoaderControlInput so that Actions alone sets swingInput for each
 * state. Conditions moves the state from waiting for rest, through measuring, to waiting for a
 * stop, and uses timer 0 for both the measuring and the coasting intervals. Rest is detected by
 * comparing the swing position with the previous step.
 */
using UnityEngine;

namespace VehiclePhysics.Specialized
{

[RequireComponent (typeof(ExcavatorLoaderControl))]

public class ExcavatorLoaderSwingTest: VPAutomatedTestBase
{
	[HeaderAttribute("Swing Timing Test")]
	public int numberOfTurns = 1;

	enum State { Prepare = 0, WaitForIdle = 1, Measure = 2, WaitForStop = 3, Completed = 4 };

	State m_state;
	int m_totalTurns;
	int m_turns;
	float m_lastPosition;
	float m_initialPosition;
	float m_stopPosition;
	float m_completionTime;
	float m_coastTime;
	float m_coastDegrees;
	ExcavatorLoaderControl m_controller;
	ExcavatorLoaderControlInput m_input;
	bool m_inputEnabled;

	public override void Initialize ()
	{
		// The test starts in WaitForIdle without passing through Prepare, so the first speed check
		// compares against m_lastPosition's current value.
		m_state = State.WaitForIdle;
		m_totalTurns = numberOfTurns;
		m_controller = GetComponent<ExcavatorLoaderControl>();
		m_input = GetComponent<ExcavatorLoaderControlInput>();
		if (m_input!=null)
		{
			m_inputEnabled = m_input.enabled;
			m_input.enabled = false;
		}
	}

	public override void OnDisableVehicle ()
	{
		if (m_input!=null)
			m_input.enabled = m_inputEnabled;
	}

	public override void Actions ()
	{
		switch (m_state)
		{
			default:
				break;

			case State.Prepare:
			case State.WaitForIdle:
			{
				m_controller.swingInput = 0.0f;
				break;
			}

			case State.Measure:
			{
				m_controller.swingInput = 1.0f;
				break;
			}

			case State.WaitForStop:
			{
				m_controller.swingInput = 0.0f;
				break;
			}
		}
	}

	public override void Conditions ()
	{
		switch (m_state)
		{
			default:
				break;

			case State.Prepare:
			{
				m_lastPosition = m_controller.swingPosition;
				m_state = State.WaitForIdle;
				break;
			}

			case State.WaitForIdle:
			{
				// Speed is the change in position per second; a change of 0.00001 over 0.02 s
				// gives 0.0005, which is below 0.001 and counts as rest.
				float speed = Mathf.Abs(m_controller.swingPosition-m_lastPosition) / Time.deltaTime;
				m_lastPosition = m_controller.swingPosition;

				if (speed < 0.001f)
				{
					ResetTimer(0);
					m_initialPosition = m_controller.swingPosition;
					m_turns = 0;
					m_state = State.Measure;
				}
				break;
			}

			case State.Measure:
			{
				// Only whole units past the start count; with a start at 0.3, a position of 1.25
				// gives 0 turns and 1.31 gives 1.
				m_turns = Mathf.FloorToInt(m_controller.swingPosition - m_initialPosition);

				if (m_turns >= m_totalTurns)
				{
					m_completionTime = GetTimer(0);
					// The timer restarts here, so it measures the coast from this point until the
					// swing stops.
					ResetTimer(0);
					m_stopPosition = m_controller.swingPosition;
					m_state = State.WaitForStop;
				}

				m_lastPosition = m_controller.swingPosition;
				break;
			}

			case State.WaitForStop:
			{
				float speed = Mathf.Abs(m_controller.swingPosition-m_lastPosition) / Time.deltaTime;
				m_lastPosition = m_controller.swingPosition;

				if (speed < 0.001f)
				{
					m_coastTime = GetTimer(0);
					// Each unit of swing position is scaled to 180 degrees; a coast of 0.1 units
					// gives 18.
					m_coastDegrees = 180.0f*(m_controller.swingPosition-m_stopPosition);
					m_state = State.Completed;
				}
				break;
			}
		}
	}


	public override void ShowGUI(float x, float y, float width, float height, GUIStyle textStyle)
	{
		string stats = string.Format("Swing Test: {0,-10}\n\n", m_state.ToString());

		if (m_state == State.Prepare || m_state == State.WaitForIdle)
			stats += string.Format("Preparing...");
		else
		if (m_state == State.Measure)
			stats += string.Format("Measuring:      {0,5:0.0}s #{1}\n", GetTimer(0), m_turns+1);
		else
		if (m_state == State.WaitForStop)
		{
			stats += string.Format("{0} turns time:      {1,5:0.0}s\n", m_totalTurns, m_completionTime);
			// The factor 3.1416 * Rad2Deg is about 180, which matches the scale used for
			// m_coastDegrees.
			stats += string.Format("Stopping...        {0,5:0.0}s\n                   {1,5:0.0}°\n",
				GetTimer(0), 3.1416f*Mathf.Rad2Deg*(m_controller.swingPosition-m_stopPosition));
		}
		else
		{
			stats += string.Format("{0} turns time:      {1,5:0.0}s\n", m_totalTurns, m_completionTime);
			stats += string.Format("Stop time:         {0,5:0.0}s\n", m_coastTime);
			stats += string.Format("Stop degrees:      {0,5:0.0}°\n", m_coastDegrees);
		}

		GUI.Box(new Rect(x, y, width, height), "");
		GUI.Label(new Rect(x+8, y+8, Screen.width, Screen.height), stats, textStyle);
	}

	float GetPosition ()
	{
		return Mathf.Clamp(m_controller.swingPosition, -1.0f, 1.0f);
	}
}


} // namespace VehiclePhysics.Specialized
