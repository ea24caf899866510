/*
 * A single ResetObject call for objects that can be reset.
 */
namespace TellaDor
{
    public interface IReseteableObject
    {
        void ResetObject();
    }
}
