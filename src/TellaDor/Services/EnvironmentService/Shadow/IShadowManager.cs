/*
 * Shadow manager contract with two argument-less calls, one for leaving a tunnel and one that
 * toggles tunnel distance.
 */
namespace TellaDor.Services.EnvironmentService.Shadow
{
    public interface IShadowManager
    {
        void OutOfTunnel();

        void ToggleTunnelDistance();
    }
}
