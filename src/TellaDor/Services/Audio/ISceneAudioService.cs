/*
 * Scene-level audio service whose only extra member takes BaseAudioManager instances to register.
 */
using TellaDor.Services.Audio.Managers;

namespace TellaDor.Services.Audio
{
    public interface ISceneAudioService : ISceneService
    {
        void RegisterManager(BaseAudioManager manager);
    }
}
