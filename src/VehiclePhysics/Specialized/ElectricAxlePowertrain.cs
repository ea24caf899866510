/*
 * Assembles an electric drive axle. The constructor creates a motor, a parking lock, a
 * differential and an anti-spin block. It connects the two chosen wheel blocks to the
 * differential's inputs 0 and 1, then chains the differential to the parking lock and the parking
 * lock to the motor. The differentialOverride property can force the differential locked or open
 * for a while. It saves the configured type when leaving None and writes it back on return to
 * None.
 */
using System;

namespace VehiclePhysics.Specialized
{
public class ElectricAxlePowertrain
{
	public enum DifferentialOverride { None, ForceLocked, ForceUnlocked }

	ElectricMotor				m_electricMotor;
	ParkingLock					m_parkingLock;
	Differential				m_differential;
	AntiSpin					m_antiSpin;

	int							m_leftWheelIndex;
	int							m_rightWheelIndex;

	DifferentialOverride		m_differentialOverride;
	Differential.Type			m_differentialType;

	public ElectricMotor electricMotor
	{
		get { return m_electricMotor; }
	}

	public ParkingLock parkingLock
	{
		get { return m_parkingLock; }
	}

	public Differential differential
	{
		get { return m_differential; }
	}

	public AntiSpin antiSpin
	{
		get { return m_antiSpin; }
	}

	public int leftWheelIndex
	{
		get { return m_leftWheelIndex; }
	}

	public int rightWheelIndex
	{
		get { return m_rightWheelIndex; }
	}

	public ElectricAxlePowertrain (Wheel[] wheelBlocks, int leftWheel, int rightWheel)
	{
		m_electricMotor = new ElectricMotor();
		m_parkingLock = new ParkingLock();
		m_differential = new Differential();
		m_antiSpin = new AntiSpin();

		m_leftWheelIndex = leftWheel;
		m_rightWheelIndex = rightWheel;

		// An index outside wheelBlocks throws IndexOutOfRangeException here.
		Block.Connect (wheelBlocks[leftWheel], m_differential, 0);
		Block.Connect (wheelBlocks[rightWheel], m_differential, 1);
		Block.Connect (m_differential, m_parkingLock);
		Block.Connect (m_parkingLock, m_electricMotor);
	}

	public DifferentialOverride differentialOverride
	{
		get { return m_differentialOverride; }
		set {
			if (value != m_differentialOverride) {
				// The type is saved only when leaving None, so switching between forced modes
				// keeps the original. For example, with Open configured, ForceLocked saves Open,
				// ForceUnlocked keeps Open saved, and None restores Open.
				if (m_differentialOverride == DifferentialOverride.None) {
					m_differentialType = m_differential.settings.type;
				}

				switch (value) {
				case DifferentialOverride.ForceLocked: m_differential.settings.type = Differential.Type.Locked; break;
				case DifferentialOverride.ForceUnlocked: m_differential.settings.type = Differential.Type.Open; break;
				case DifferentialOverride.None: m_differential.settings.type = m_differentialType; break;
				}

				m_differentialOverride = value;
			}
		}
	}
}
}
