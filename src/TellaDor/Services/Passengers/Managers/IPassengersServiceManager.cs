/*
 * Declares Init and Finish for passenger managers, plus a separate per-update hook.
 */
namespace TellaDor.Services.Passengers.Managers
{
    public interface IPassengersServiceManager
    {
        void Init();
        void Finish();
    }

    public interface IPassengersServiceUpdateManager
    {
        void OnUpdate();
    }
}
