/*
 * Implements ITelemetryService without holding any telemetry. Initialisation marks the service
 * ready and raises OnServiceReady, and lookups report zero, no match or failure.
 */
namespace TellaDor.Services.Telemetry
{
    public class DummyTelemetryService : ITelemetryService
    {
        public string ServiceName => "FakeTelemetryService";
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            this.IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady)) OnServiceReady(this);
        }

        public float GetValue(TelemetryId id)
        {
            //Fake implementation
            return 0;
        }

        public void FinalizeInScene()
        {
        }

        public void Dispose()
        {
        }

        public void OnExerciseEndInScene()
        {
        }

        public bool TryGetValue(TelemetryId id, out float value)
        {
            // Unlike GetValue, which returns 0, this reports failure with -1, so callers that
            // branch on the result never read a value.
            value = -1;
            return false;
        }

        public bool ContainsId(TelemetryId id)
        {
            return false;
        }

        /// <summary>
        /// Returns true even though ContainsId rejects every id.
        /// </summary>
        public bool ExistsTelemetryInfo() => true;
    }
}
