using TellaDor.Services;
using TellaDor.Services.Bus;
using VehicleDynamics;

/// <summary>
/// Data bus writer for <see cref="ISafetySpeedLimiter"/>.
/// </summary>
public class SpeedLimiterWriter : ComponentWriter<ISafetySpeedLimiter, SpeedLimiterWriter>, IBusWriter
{
	/// <summary>
	/// Runs every physics step and writes the flag even when it has not changed; change subscribers
	/// are still notified only on a real change.
	/// </summary>
	public void Write() {
		bus.Write(DataBusKey.SpeedLimiter, component.IsSpeedControlEnabled);
	}

	public void Dispose() {}
}
