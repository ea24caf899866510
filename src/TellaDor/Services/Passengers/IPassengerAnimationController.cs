/*
 * Declares passenger animation control: init, pose, sit, stand, halt and grab, with prop-bus
 * forcing off by default.
 */
namespace TellaDor.Services.Passengers
{
    public interface IPassengerAnimationController
    {
        void Init(bool forcePropBus = false);
        void Set(Pose pose);
        void SitDown();
        void StandUp();
        void Halt();
        void StopHalt();
        void Grab();
    } 
}
