/*
 * Swaps the vehicle's engine torque and rpm limits for the serialized turtle values while the lift
 * turtle button is held, and restores them on release. The normal values are read once in Start,
 * so engine changes made elsewhere after Start are overwritten on release.
 */
using UnityEngine;
using Zenject;
using VehiclePhysics;
using TellaDor.Services;

public class LiftTurtleMode : MonoBehaviour
{
	private float normalTorque;
	[SerializeField]
	private float turtleTorque;

	private float normalPeakTorque;
	[SerializeField]
	private float turtlePeakTorque;

	private float normalPeakRPM;
	[SerializeField]
	private float turtlePeakRPM;

	private float normalMaxRPM;
	[SerializeField]
	private float turtleMaxRPM;

	private VPVehicleController m_vehicle;

    [Inject]
    private IInputService inputService;

    // Start is called before the first frame update
    void Start()
    {
        m_vehicle = GetComponent<VPVehicleController>();

        normalTorque = m_vehicle.engine.idleRpmTorque;
		normalPeakTorque = m_vehicle.engine.peakRpmTorque;
		normalPeakRPM = m_vehicle.engine.peakRpm;
		normalMaxRPM = m_vehicle.engine.maxRpm;

        // Without an input service no handler is attached, and the engine keeps its normal values.
        if (ObjectUtil.IsNotNull(inputService))
        {
            inputService.SubscribeButtonPressed(TurtleActive, MiscKey.LIFT_TURTLE_ACTIVE);
            inputService.SubscribeButtonReleased(TurtleInactive, MiscKey.LIFT_TURTLE_ACTIVE);
        }
		
    }

	void TurtleActive(InputEventData obj)
	{
		m_vehicle.engine.idleRpmTorque = turtleTorque;
		m_vehicle.engine.peakRpmTorque = turtlePeakTorque;
		m_vehicle.engine.peakRpm = turtlePeakRPM;
		m_vehicle.engine.maxRpm = turtleMaxRPM;
    }

	void TurtleInactive(InputEventData obj)
	{
		m_vehicle.engine.idleRpmTorque = normalTorque;
		m_vehicle.engine.peakRpmTorque = normalPeakTorque;
		m_vehicle.engine.peakRpm = normalPeakRPM;
		m_vehicle.engine.maxRpm = normalMaxRPM;
	}

	/// <summary>
	/// Detaches the two handlers attached in Start, using the same handler and key pairs.
	/// </summary>
	public void FinalizeInScene()
	{
		inputService.UnsubscribeButtonPressed(TurtleActive, MiscKey.LIFT_TURTLE_ACTIVE);
		inputService.UnsubscribeButtonReleased(TurtleInactive, MiscKey.LIFT_TURTLE_ACTIVE);
	}
}
