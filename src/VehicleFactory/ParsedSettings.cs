/*
 * Plain settings object for building a vehicle: an id, gearbox type, cargo load amount, position
 * and viscosity, skin, and on/off flags for assistance systems and equipment.
 */
using VehicleDynamics;

namespace VehicleFactory
{
	public class ParsedSettings
	{
		public int id;
		public VehiclePhysics.Gearbox.Type gearboxType;
		public float loadPercentage;
		public Cargo.LoadPosition lateralLoadPosition;
		public Cargo.LoadPosition verticalLoadPosition;
		public Cargo.LoadPosition longitudinalLoadPosition;
		public Cargo.ViscosityMode viscosity;
		public VehicleMeshDescriptor.Skin.Id skin;
		public bool esp;
		public bool abs;
		public bool asr;
		public bool speedLimiter;
		public bool cruiseControl;
		public bool parkingSensor;
		public bool brakeAssistant;
		public bool blindSpotSensor;
		public bool chains;
		public bool inclinometer;
	}
}
