/*
 * Stands in for IAids on a vehicle with no aids. Every state property has a private setter that is
 * never assigned, so all of them report false.
 */
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
	public class FakeAids : IAids
	{
		public bool IsAbsActive { get; private set; }
		public bool IsAbsEnabled { get; private set; }
		public bool IsAbsEngaged { get; private set; }
		/// <summary>
		/// Getter-only and never set, so it is always false.
		/// </summary>
		public bool AbsInput { get; }

		/// <summary>
		/// Stays false even after SetDifferentialLockActive(true).
		/// </summary>
		public bool IsDifferentialLockActive { get; private set; }

		public bool IsEspActive { get; private set; }
		public bool IsEspEnabled { get; private set; }
		public bool IsEspEngaged { get; private set; }

		public bool IsAsrActive { get; private set; }
		public bool IsAsrEnabled { get; private set; }
		public bool IsAsrEngaged { get; private set; }

		// A fake vehicle has no aids to switch: requests are ignored and toggles report off.
		public void SetAbsInput(bool input) { }
		public void SetAbsActive(bool active) { }
		public void SetAbsEnabled(bool enable) { }
		public void SetBlockedAbs(bool isBlocked) { }
		public bool ToggleAbs() => IsAbsActive;
		public void SetDifferentialLockActive(bool active) { }
		public bool ToggleDifferentialLock() => IsDifferentialLockActive;
		public void SetEspActive(bool active) { }
		public void SetEspEnabled(bool enabled) { }
		public bool ToggleEsp() => IsEspActive;
		public void SetAsrActive(bool active) { }
		public void SetAsrEnabled(bool enabled) { }
		public bool ToggleAsr() => IsAsrActive;
		/// <summary>
		/// Parsed settings are ignored, so the abs, asr and esp flags have no effect here.
		/// </summary>
		public void ApplyParsedSettings(VehicleFactory.ParsedSettings parsedSettings) { }
	}

}
