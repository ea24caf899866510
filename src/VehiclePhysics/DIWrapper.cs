/*
 * Defines the structs handed by reference to DBoxWrapper.SetConfig and SendTelemetry. Sequential
 * layout makes field order and types the binary contract with the native side, so fields cannot be
 * reordered, inserted or resized on one side alone. Per-wheel data always runs front-left,
 * front-right, back-left, back-right.
 */
using System.Runtime.InteropServices;

namespace VehiclePhysics
{
	[StructLayout (LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct RACECONFIG
	{
		/// <summary>
		/// The 12 int and float fields take 4 bytes each, 48 bytes, and are followed by the string
		/// pointer.
		/// </summary>
		public int EngineMaxRpm;
		public int EngineRedRpm;
		public int EngineIdleRpm;
		public float EngineMaxPower;
		public float EngineMaxTorque;

		public float SuspensionMaxTravel_FrontLeft;
		public float SuspensionMaxTravel_FrontRight;
		public float SuspensionMaxTravel_BackLeft;
		public float SuspensionMaxTravel_BackRight;

		public float ActorPosition_X;
		public float ActorPosition_Y;
		public float ActorPosition_Z;

		/// <summary>
		/// An explicit LPStr overrides the struct's Unicode CharSet, so this field marshals as an
		/// ANSI string pointer.
		/// </summary>
		[MarshalAs (UnmanagedType.LPStr)]
		public string VehicleTypeName;
	}

	[StructLayout (LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct RACETELEMETRY
	{
		/// <summary>
		/// All 40 fields are 4-byte ints or floats, so the native side sees 160 contiguous bytes.
		/// </summary>
		public int EngineRpm;
		public float EnginePower;
		public float EngineTorque;

		public int TransmissionGear;
		public int TransmissionRpm;

		public float TireNormalizedLoad_FrontLeft;
		public float TireNormalizedLoad_FrontRight;
		public float TireNormalizedLoad_BackLeft;
		public float TireNormalizedLoad_BackRight;

		public float TireSlipRatio_FrontLeft;
		public float TireSlipRatio_FrontRight;
		public float TireSlipRatio_BackLeft;
		public float TireSlipRatio_BackRight;

		public float TireSlipAngleRadians_FrontLeft;
		public float TireSlipAngleRadians_FrontRight;
		public float TireSlipAngleRadians_BackLeft;
		public float TireSlipAngleRadians_BackRight;

		public float TireSlipVelocity_FrontLeft;
		public float TireSlipVelocity_FrontRight;
		public float TireSlipVelocity_BackLeft;
		public float TireSlipVelocity_BackRight;

		public float SuspensionTravel_FrontLeft;
		public float SuspensionTravel_FrontRight;
		public float SuspensionTravel_BackLeft;
		public float SuspensionTravel_BackRight;

		public float Acceleration_X;
		public float Acceleration_Y;
		public float Acceleration_Z;

		public float Velocity_X;
		public float Velocity_Y;
		public float Velocity_Z;

		public float AngularAcceleration_X;
		public float AngularAcceleration_Y;
		public float AngularAcceleration_Z;

		public float AngularVelocity_X;
		public float AngularVelocity_Y;
		public float AngularVelocity_Z;

		public float YawRadians;
		public float PitchRadians;
		public float RollRadians;
	}
}
