/*
 * Times how long a dumper takes to travel from one end of its range to the other. It disables
 * DumperControlInput so that only this test writes DumperControl.input. Conditions advances the
 * state machine, and Actions drives the input for the current state. The dumper first moves to the
 * opposite end, holds still for two seconds, then drives toward the chosen end while timer 0 runs.
 * The user input component's enabled state is restored on release or when the vehicle is disabled.
 */
using UnityEngine;

namespace VehiclePhysics.Specialized
{

[RequireComponent (typeof(DumperControl))]

public class DumperTimingTest: VPAutomatedTestBase
{
	public enum Direction { Contract = 0, Extend = 1 }

	[HeaderAttribute("Dumper Timing Test")]
	public Direction direction = Direction.Extend;

	enum State { Prepare = 0, WaitForIdle = 1, Timing = 2, Release = 3, Completed = 4 };

	State m_state;
	Direction m_currentDirection;
	float m_completionTime;
	DumperControl m_controller;
	DumperControlInput m_input;
	bool m_inputEnabled;

	/// <summary>
	/// Remembers whether the input component was enabled, so that Release and OnDisableVehicle can
	/// restore that exact state.
	/// </summary>
	public override void Initialize ()
	{
		m_state = State.Prepare;
		m_currentDirection = direction;
		m_controller = GetComponent<DumperControl>();
		m_input = GetComponent<DumperControlInput>();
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
			{
				// The input is negated to drive away from the target end, so that timing covers
				// the full travel.
				m_controller.input = -GetDirectionInput(m_currentDirection);
				break;
			}

			case State.WaitForIdle:
			{
				m_controller.input = 0.0f;
				break;
			}

			case State.Timing:
			{
				m_controller.input = GetDirectionInput(m_currentDirection);
				break;
			}

			case State.Release:
			{
				m_controller.input = 0.0f;
				if (m_input!=null)
					m_input.enabled = m_inputEnabled;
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
				// Positions above 0.99 or below 0.01 count as the ends; for example, 0.995 counts
				// as extended.
				if ((m_currentDirection == Direction.Contract && IsExtended()) ||
					(m_currentDirection == Direction.Extend && IsContracted()))
				{
					ResetTimer(0);
					m_state = State.WaitForIdle;
				}
				break;
			}

			case State.WaitForIdle:
			{
				// Holding zero input for two seconds lets motion settle before timing starts.
				if (WaitForTimer(2.0f, 0))
				{
					ResetTimer(0);
					m_state = State.Timing;
				}
				break;
			}

			case State.Timing:
			{
				if ((m_currentDirection == Direction.Contract && IsContracted()) ||
					(m_currentDirection == Direction.Extend && IsExtended()))
				{
					// The elapsed time is stored here, so the Completed display no longer depends
					// on the running timer.
					m_completionTime = GetTimer(0);
					m_state = State.Release;
				}
				break;
			}

			case State.Release:
			{
				m_state = State.Completed;
				break;
			}
		}
	}


	public override void ShowGUI(float x, float y, float width, float height, GUIStyle textStyle)
	{
		string stats = string.Format("Timing Test: {0,-10}\n{1}\n\n", m_state.ToString(), m_currentDirection);

		if (m_state == State.Completed)
			stats += string.Format("Completed:      {0,5:0.0}s\n", m_completionTime);
		else
		if (m_state == State.Timing)
			stats += string.Format("Measuring:      {0,5:0.0}s\n", GetTimer(0));
		else
			stats += string.Format("Preparing...");

		GUI.Box(new Rect(x, y, width, height), "");
		GUI.Label(new Rect(x+8, y+8, Screen.width, Screen.height), stats, textStyle);
	}

	float GetDirectionInput (Direction d)
	{
		if (d == Direction.Extend)
			return 1.0f;
		else
		if (d == Direction.Contract)
			return -1.0f;
		else
			return 0.0f;
	}

	bool IsExtended ()
	{
		return m_controller.position > 0.99f;
	}

	bool IsContracted ()
	{
		return m_controller.position < 0.01f;
	}
}


} // namespace VehiclePhysics.Specialized
