/*
 * Declares the global telemetry hub. A scene ITelemetryService is subscribed to it and later
 * unsubscribed without an argument. Values are read by TelemetryId, and events announce readiness
 * changes and graph pause or play.
 */
using System;

using TellaDor.Services.Telemetry;

namespace TellaDor.Services
{
	public interface IGlobalTelemetryService : IGlobalService
    {
		event System.Action OnSceneTelemetryServiceReady;
		event System.Action OnSceneTelemetryServiceNoReady;
		event System.Action OnPauseGraph;
		event System.Action OnPlayGraph;

		float GetValue(TelemetryId id);
		bool TryGetValue(TelemetryId id, out float value);
		bool AmSubscribedToService();
		void SubscribeTelemetryService(ITelemetryService telemetryService);
		void UnsubscribeTelemetryService();
		HUDVehicleData VehicleInfo { get; }
		bool TelemetryPaused();
	}
}
