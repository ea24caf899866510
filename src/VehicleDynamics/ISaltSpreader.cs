/*
 * Salt spreader that can be switched on or off, with a scalar input, spread rate, accumulated
 * amount and a status-change event.
 */
namespace VehicleDynamics {
	public interface ISaltSpreader {
		float Input { get; }
		bool IsOn { get; }
		float SpreadRate { get; }
		float SpreadAccumulated { get; }
		event System.Action OnChangeSaltSpreaderStatus;

		void SetOn(bool isOn);
		void SetSaltSpreaderInput(float input);
	}
}
