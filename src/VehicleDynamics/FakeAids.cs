using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
	/// <summary>
	/// Every value stays false, since nothing in the class ever sets the properties.
	/// </summary>
	public class FakeAids : IAids
	{
		public bool IsAbsActive { get; private set; }
		public bool IsAbsEnabled { get; private set; }
		public bool IsAbsEngaged { get; private set; }
		public bool AbsInput { get; }

		public bool IsDifferentialLockActive { get; private set; }

		public bool IsEspActive { get; private set; }
		public bool IsEspEnabled { get; private set; }
		public bool IsEspEngaged { get; private set; }

		public bool IsAsrActive { get; private set; }
		public bool IsAsrEnabled { get; private set; }
		public bool IsAsrEngaged { get; private set; }
	}

}
