/*
 * Declares an orchestrator plugin that may supply traffic settings, flagged by an override
 * property.
 */
namespace TellaDor.Services.Orchestrator.Plugins
{
    public interface ILocalizedAssetsByVehiclePlugin : IOrchestratorPlugin
    {
        bool OverrideTrafficSettings { get; }
        TrafficSetting GetTrafficSetting();
    } 
}
