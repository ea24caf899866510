/*
 * Returns the drive session parameters of the implementer.
 */
namespace TellaDor.HUD
{
        public interface IParameterized
    {
        IDriveSessionParameters GetParameters();
    }
}
