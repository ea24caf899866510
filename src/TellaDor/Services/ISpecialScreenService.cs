/*
 * Shows a special screen at a position and size, with any number of extra arguments including
 * none, and hides it by id.
 */
namespace TellaDor.Services
{
    public interface ISpecialScreenService : ISceneService
    {
        void ShowScreen(SpecialScreenID id, float xPos, float yPos, float width, float height, params object[] optionals);
        void HideScreen(SpecialScreenID id);
    }
}
