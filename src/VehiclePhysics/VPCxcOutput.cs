using System;
using System.Runtime.InteropServices;
using UnityEngine;
using NorvoVia;

namespace VehiclePhysics
{

// xcpSocketDLL gear values
//
//   0 r reverse (or no gear in some API's)
//   4 n neutral
//   5 d drive (automatic)
//
// Fmod gear values
//
//   -1 reverse
//    0 neutral
//   >0 gear


// PROEVOCARS API 2.6 UDP

public class VPCxcOutput: VehicleBehaviour
{
	public enum Format
	{
		/// <summary>
		/// Selects the ShortData packet.
		/// </summary>
		Short,
		/// <summary>
		/// Selects the GenericData packet.
		/// </summary>
		Generic
	}
	
	// Network settings
	
	public const int defaultPort = 4921;
	
	public string host = "127.0.0.1";
	public int port = defaultPort;
	
	[Space(5)]
	public bool motionEnabled = true;
	
	
	// Test

#	pragma warning disable
		
	public Format format;
	public bool sendAngularData;
	
	[Header("Test mode")]
	public bool testModeEnabled = false;
	
	[Range(-2.0f, 2.0f)]
	public float longitudinalG;
	
	[Range(-2.0f, 2.0f)]
	public float lateralG;
	
	[Range(-2.0f, 2.0f)]
	public float verticalG;
	
	[Range(-0.5f, 0.5f)]
	public float yawVelocity;
	
	[Range(-0.5f, 0.5f)]
	public float rollVelocity;
	
	[Range(-0.5f, 0.5f)]
	public float pitchVelocity;
	
#	pragma warning restore



	// Output format

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	struct ShortData
	{
		/// <summary>
		/// Six floats with Pack=1 give 24 bytes, and field order is the wire order. This order
		/// differs from GenericData, which puts lateral before longitudinal and pitch, roll, yaw
		/// before yaw, roll, pitch.
		/// </summary>
		public float longitudinalG;
		public float lateralG;
		public float verticalG;
		public float yawVelocity;		// rad/s
		public float rollVelocity;		// rad/s
		public float pitchVelocity;		// rad/s
	}
	
	
	// This next structure is declared in the order the guide requires to generate
	// accurate binary files. Ref. page 37.
	// Only being 4 bytes each, bool types are declared as uint. In total they all
	// add up to 228 bytes size.

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	public struct GenericData
	{
		/// <summary>
		/// Field order and Pack=1 fix the byte layout sent on the wire, so fields must not be
		/// reordered, inserted or resized.
		/// </summary>
		public uint version;                // 4
		public uint packetId;               // 4
		public uint isFlightAlgorithm;      // 4
		public uint isTelemetryActive;      // 4

		public uint gear;                   // 4         0..?
		public float speed;                 // 4     m/s
		public float rpm;                   // 4     rev/min
		public float rpmMax;                // 4     rev/min
		public float rpmOptimum;            // 4     rev/min
		
		public float lateralG;              // 4     g
		public float longitudinalG;         // 4     g
		public float verticalG;             // 4     g
		
		public float pitchVelocity;         // 4     Local velocity, rad/s
		public float rollVelocity;          // 4     Local velocity, rad/s
		public float yawVelocity;           // 4     Local velocity, rad/s

		public float pitch;                 // 4     Rotation around X, deg
		public float roll;                  // 4     Rotation around Z, deg
		public float yaw;                   // 4     Rotation around Y, deg
		
		public uint racePosition;           // 4     169* Current race position
		public uint lapCount;               // 4     170* Current lap #
		public float lapRemain;             // 4     171*          Lap remaining, m
		public float currentLapTime;        // 4     172*          Current lap time
		public float lastLapTime;           // 4     173*          Last lap time
		public float bestLapTime;           // 4     174*          Best lap time
		public float gapTime;               // 4     175*          Gap to last, s

		public float altitudeRadar;         // 4     World Y position (from surface)
		public float trueSpeed;             // 4     m/s
		public float mach;                  // 4
		
		public uint isPitSpeedLimiter;      // 4
		public uint isNeedChangeGear;       // 4
		public uint isMotorBlow;            // 4
		public uint isBlueFlag;             // 4
		public uint isYellowFlag;           // 4
		public uint isDisqualy;             // 4
		public uint isNeedRepair;           // 4
		public uint isBlackFlag;            // 4
		public uint isSanction;             // 4
		
		public uint isKERS;                 // 4
		public uint isDRS;                  // 4
		public uint isAntiLock;             // 4
		
		public float fuelLevel;             // 4
		public float fuelPressure;          // 4
		public float fuelCapacity;          // 4
		public float fuelTemp;              // 4
		public float lapsWithFuel;          // 4
		
		public float waterTemp;             // 4
		public float waterLevel;            // 4
		
		public float oilTemp;               // 4
		public float oilPressure;           // 4
		public float oilLevel;              // 4
		
		public float steeringAngle;         // 4
		public float brakePosition;         // 4     0..1
		public float clutchPosition;        // 4     0..1
		public float throttlePosition;      // 4     0..1

		public float posX;                  // 4
		public float posY;                  // 4
		public float posZ;                  // 4
	}


	/// <summary>
	/// The same connection object is started in OnEnableVehicle and stopped in OnDisableVehicle
	/// each time the component toggles.
	/// </summary>
	UdpConnection m_udp = new UdpConnection();

	ShortData m_shortData;
	GenericData m_genericData;
	
	uint m_packetId;
	Engine m_engine;


	public override void OnEnableVehicle()
	{
		try {
			// The socket binds locally to port + 20 and sends to port, so with the default 4921 it
			// sends from 4941 to 4921. If setup throws, the component disables itself, but the
			// engine lookup below still runs.
			m_udp.StartConnection(port + 20);
			m_udp.SetDestination(host, port);
		}
		catch (Exception e)
		{
			DebugLogWarning("Connection error: " + e.Message + ". Component disabled.");
			enabled = false;
		}
		
		m_engine = vehicle.GetInternalObject(typeof(Engine)) as Engine;
	}


	public override void OnDisableVehicle()
	{
		m_udp.StopConnection();
	}


	public override void FixedUpdateVehicle()
	{
		// Test mode takes priority over format and always sends the ShortData layout, even when
		// format is Generic.
		if (testModeEnabled)
		{
			SendTestData();
			return;
		}
		
		switch (format)
		{
		  case Format.Short: SendShortData(); break;
		  case Format.Generic: SendGenericData(); break;
		}
	}


    void SendShortData()
    {
		// When motion is disabled, nothing is sent in Short or test mode.
		if (!motionEnabled)
			return;
	
        // local acceleration in g
		Vector3 localAcceleration = vehicle.localAcceleration;
        // Longitudinal acceleration is negated and every axis is divided by 9.807 m/s² per g. For
        // example, local z = 4.9 m/s² gives longitudinalG ≈ -0.5.
        m_shortData.longitudinalG = -localAcceleration.z / 9.807f;
        m_shortData.lateralG = localAcceleration.x / 9.807f;
        m_shortData.verticalG = localAcceleration.y / 9.807f;
		
		// angular velocity in rad/s (roll, pitch and yaw)
		if (sendAngularData)
		{
			Vector3 angularVelocity = vehicle.cachedRigidbody.angularVelocity;
			m_shortData.yawVelocity = angularVelocity.y;
			m_shortData.rollVelocity = angularVelocity.z;
			m_shortData.pitchVelocity = angularVelocity.x;
		}
		else
		{
			// The struct is reused between frames, so rates are zeroed explicitly to avoid sending
			// values left over from when angular data was enabled.
			m_shortData.yawVelocity = 0.0f;
			m_shortData.rollVelocity = 0.0f;
			m_shortData.pitchVelocity = 0.0f;
		}
        
		m_udp.SendMessageBinary(ObjectUtility.GetBytesFromStruct(m_shortData));
    }


    void SendGenericData()
    {
		// fill version and packet id
		m_genericData.version = 1;
		// Post-increment makes the first packet id 0. The uint counter wraps to 0 after its
		// maximum value.
		m_genericData.packetId = m_packetId ++;

		// fill algorithm flag
		m_genericData.isFlightAlgorithm = 0;

		// fill render flag
		m_genericData.isTelemetryActive = (uint)(motionEnabled? 1 : 0);
		
		// fill gear
		const int GearIndex = 12;		// Ref.: VPData doc
		int[] analogData = vehicle.data.Get(Channel.Analog);
		m_genericData.gear = (uint)analogData[GearIndex];
		
		// fill speed
		const int SpeedIndex = 0;
        // The analog channel holds speed as an integer in thousandths. For example, 27780 becomes
        // 27.78 m/s.
        m_genericData.speed = analogData[SpeedIndex] / 1000.0f;
		
		// fill RPM
		const int RPMIndex = 1;
        // RPM uses the same thousandths scale. For example, 3500000 becomes 3500 rpm.
        m_genericData.rpm = analogData[RPMIndex] / 1000.0f;
		
		// fill RPM Max
		if (m_engine != null)
		{
			// With the limiter on, the lower of the limiter and maxRpm is reported. Without an
			// engine, rpmMax is 0.
			var engineSettings = m_engine.settings;
			if (engineSettings.rpmLimiter)
				m_genericData.rpmMax = Mathf.Min(engineSettings.rpmLimiterMax, engineSettings.maxRpm);
			else
				m_genericData.rpmMax = engineSettings.maxRpm;
		}
		else
			m_genericData.rpmMax = 0.0f;

		// fill local accelerations in g
		Vector3 localAcceleration = vehicle.localAcceleration;
        m_genericData.lateralG = localAcceleration.x / 9.807f;
        // Same axis signs and scale as SendShortData, so both formats report the same g values.
        m_genericData.longitudinalG = -localAcceleration.z / 9.807f;
        m_genericData.verticalG = localAcceleration.y / 9.807f;
		
		if (sendAngularData)
		{
			// fill rotational axes velocity in (rad/s)
			Vector3 angularVelocity = vehicle.cachedRigidbody.angularVelocity;
			m_genericData.pitchVelocity = angularVelocity.x;
			m_genericData.rollVelocity = angularVelocity.z;
			m_genericData.yawVelocity = angularVelocity.y;

			// fill rotational axes (deg)
			Vector3 eulerAngles = vehicle.cachedTransform.eulerAngles;
			m_genericData.pitch = MathUtility.ClampAngle(eulerAngles.x);
			m_genericData.roll = MathUtility.ClampAngle(eulerAngles.z);
			// Unity returns euler angles in 0..360. Yaw is sent in that range, while pitch and
			// roll go through ClampAngle.
			m_genericData.yaw = eulerAngles.y;
		}
		else
		{
			// Zeroed for the same reason: m_genericData keeps its fields across calls.
			m_genericData.pitchVelocity = 0.0f;
			m_genericData.rollVelocity = 0.0f;
			m_genericData.yawVelocity = 0.0f;
			m_genericData.pitch = 0.0f;
			m_genericData.roll = 0.0f;
			m_genericData.yaw = 0.0f;
		}

		// fill brakes/clutch/throttle driver position
		const int BrakeIndex = 2, ClutchIndex = 4, ThrottleIndex = 1;
		int[] driverData = vehicle.data.Get(Channel.Driver);
        // Pedals are integers in ten-thousandths, as on the input channel: 5000 is half pressed.
        m_genericData.brakePosition = Mathf.Clamp01(driverData[BrakeIndex] / 10000.0f);
        m_genericData.clutchPosition = Mathf.Clamp01(driverData[ClutchIndex] / 10000.0f);
		m_genericData.throttlePosition = Mathf.Clamp01(driverData[ThrottleIndex] / 10000.0f);
		
		// fill position
		Vector3 position = vehicle.cachedTransform.position;
		m_genericData.posX = position.x;
		m_genericData.posY = position.y;
		m_genericData.posZ = position.z;

        // send data
		m_udp.SendMessageBinary(ObjectUtility.GetBytesFromStruct(m_genericData));
    }

    void SendTestData()
    {
		if (!motionEnabled)
			return;
	
        // local acceleration in g
     	m_shortData.longitudinalG = longitudinalG;
        m_shortData.lateralG = lateralG;
        m_shortData.verticalG = verticalG;
		
		// angular velocity in rad/s (roll, pitch and yaw)
     	m_shortData.yawVelocity = yawVelocity;
      	m_shortData.rollVelocity = rollVelocity;
       	m_shortData.pitchVelocity = pitchVelocity;
        
		m_udp.SendMessageBinary(ObjectUtility.GetBytesFromStruct(m_shortData));
    }

}

}	// namespace VehiclePhysics
