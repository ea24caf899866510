/*
 * Drives a dump body from an input, scaling its extend and contract rates by engine speed and
 * passing zero input while the engine is not working.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class Dumper : IDumper
	{
		private DumperControl dumperControl;

		private IEngine engine;

		private bool floatingDump;

		/// <summary>
		/// Base rates read once; each SetDumpInput scales from them, so the boost never compounds.
		/// </summary>
		private float initialDumpContractRate;

		private float initialDumpExtendRate;

		private const float MaxRpmPowerBoostModifier = 1.4f;

		public static Dumper CreateIfDumper(Vehicle vehicle)
		{
			DumperControl dumperControl = vehicle.VehicleBase.GetComponent<DumperControl>();
			// Returns null when the physics base has no DumperControl.
			if (dumperControl != null)
			{
				IEngine engine = vehicle.GetInteriorComponent<IEngine>();
				return new Dumper(dumperControl, engine);
			}
			return null;
		}

		private Dumper(DumperControl dumperControl, IEngine engine)
		{
			this.engine = engine;
			this.dumperControl = dumperControl;
			initialDumpExtendRate = dumperControl.extendRate;
			initialDumpContractRate = dumperControl.contractRate;
		}

		public void SetDumpInput(float input)
		{
			// Maps rpm from idle..max onto 1..1.4, e.g. halfway gives 1.2 times the base rates.
			float powerBoostModifier = MathUtils.Scale(engine.Rpm(), engine.IdleRpm, engine.MaxRpm, 1f, MaxRpmPowerBoostModifier);
			dumperControl.contractRate = initialDumpContractRate * powerBoostModifier;
			dumperControl.extendRate = initialDumpExtendRate * powerBoostModifier;
			// Rates still update with the engine off; only the input is zeroed.
			dumperControl.input = (engine.IsWorking() ? input : 0f);
		}

		public Quaternion DumpLocalRotation => dumperControl.dumpBodyJoint.transform.localRotation;

		public float DumpPosition => dumperControl.position;

		public bool FloatingDump
		{
			get
			{
				return floatingDump;
			}
			set
			{
				floatingDump = value;
			}
		}

		public bool FixedDump { get; set; }

		public bool IsDumpGoingUp { get; set; }

		public bool IsDumpGoingDown { get; set; }
	}
}
