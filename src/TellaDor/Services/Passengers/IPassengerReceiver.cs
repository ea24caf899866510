/*
 * Declares a target that accepts passengers handed over one at a time.
 */
namespace TellaDor.Services.Passengers
{
    public interface IPassengerReceiver
    {
        void Receive(IPassenger p);
    }
}
