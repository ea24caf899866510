/*
 * Hard is 0, so an unassigned CollisionIntensity reads as Hard, not Soft.
 */
namespace TellaDor.Services.Infraction
{
    public enum CollisionIntensity
    {
        Hard,
        Soft
    }
}
