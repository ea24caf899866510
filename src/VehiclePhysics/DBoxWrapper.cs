/*
 * Declares P/Invoke entry points into the native DBoxWrapper library for a motion or haptic
 * device: set-up and tear-down, open and close, configuration, start and stop, per-frame
 * telemetry, engine events, impacts and diagnostics. Configuration and telemetry go across as the
 * sequential structs RACECONFIG and RACETELEMETRY, passed by reference. A status code and a log
 * are read back through GetLastResult and GetLog.
 */
using System.Runtime.InteropServices;

namespace VehiclePhysics
{
	public static class DBoxWrapper
	{
		// DLL name
		const string DllName = "DBoxWrapper";

		// Functions
		[DllImport (DllName, EntryPoint = "Initialize")]
		public static extern bool Initialize ([MarshalAs (UnmanagedType.LPStr)] string appKey);

		[DllImport (DllName, EntryPoint = "Terminate")]
		public static extern void Terminate ();

		[DllImport (DllName, EntryPoint = "Open")]
		public static extern bool Open ();

		[DllImport (DllName, EntryPoint = "Close")]
		public static extern void Close ();

		[DllImport (DllName, EntryPoint = "SetConfig")]
		public static extern void SetConfig (ref RACECONFIG config);

		[DllImport (DllName, EntryPoint = "Start")]
		public static extern void Start ();

		[DllImport (DllName, EntryPoint = "Stop")]
		public static extern void Stop ();

		[DllImport (DllName, EntryPoint = "SendTelemetry")]
		public static extern void SendTelemetry (ref RACETELEMETRY telemetry);

		[DllImport (DllName, EntryPoint = "EngineStart")]
		public static extern void EngineStart ();

		[DllImport (DllName, EntryPoint = "EngineStop")]
		public static extern void EngineStop ();

		[DllImport(DllName, EntryPoint = "Bang")]
		public static extern void Bang(float intensity, float directionRadians);

		[DllImport (DllName, EntryPoint = "GetLastResult")]
		public static extern int GetLastResult ();

        [DllImport(DllName, EntryPoint = "GetLog")]
        public static extern System.IntPtr GetLog ();

        [DllImport(DllName, EntryPoint = "ClearLog")]
        public static extern void ClearLog ();
	}
}
