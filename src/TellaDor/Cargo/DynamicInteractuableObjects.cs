/*
 * Dynamic interactive objects; CONE is its only member and equals zero.
 */
namespace TellaDor.Cargo
{
    public enum DynamicInteractuableObjects
    {
        CONE
    }
}
