/*
 * Declares a scene service that enables the minimap, configures it from a HUD descriptor and
 * exposes its parts.
 */
using minimap;
using TellaDor.HUD;

namespace TellaDor.Services
{
    public interface IMiniMapService : ISceneService
    {
        void EnableMiniMap(bool enabled);
        void SetMinimapConfig(IHComponentDescriptor descriptor);

        LogicMinimap MiniMap { get; }
        MinimapUserVehicleRelocation MinimapUserVehicleRelocation { get; }
    }
}
