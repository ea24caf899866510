/*
 * Callback passing the loaded scenery as a string.
 */
namespace TellaDor.Services
{
    public delegate void SceneryLoaded(string scenery);
}
