/*
 * Holds an integer signal value that can be both read and written.
 */
namespace TellaDor.HUD
{
    public interface IGUISignal
    {
        int signal { get; set; }
    }
}
