/*
 * Scene GUI service exposing a Zenject DiContainer.
 */
using Zenject;

namespace TellaDor.Services
{
    public interface ISceneGUIService : ISceneService
    {
        DiContainer Container { get; }
    }
}
