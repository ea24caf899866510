/*
 * Declares a scene service that reads float telemetry by id, with a try variant and existence
 * checks.
 */
using TellaDor.Services.WorkFlow;

namespace TellaDor.Services.Telemetry
{
    public interface ITelemetryService : ISceneService
    {
        float GetValue(TelemetryId id);
        bool TryGetValue(TelemetryId id, out float value);
        bool ContainsId(TelemetryId id);
        bool ExistsTelemetryInfo();
    }
}
