/*
 * Writer contract with Write and its own Dispose, which is not IDisposable, so a using block
 * cannot release it.
 */
namespace TellaDor.Services.Bus
{
    public interface IBusWriter
    {
        void Write();
        void Dispose();
    }
}
