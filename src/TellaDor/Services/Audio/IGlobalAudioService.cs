/*
 * Global audio contract that reports the loaded bank and starts events on game objects, by AudioID
 * or by string, optionally with an AkCallbackManager callback. It also sets states, switches,
 * values and auxiliary sends. Every PlayEvent variant returns a PlayingAudioId.
 */
using UnityEngine;

namespace TellaDor.Services.Audio
{
    public interface IGlobalAudioService  : IGlobalService, IService
    {
        bool IsBankLoaded();

        string CurrentAudioBank();

        PlayingAudioId PlayEvent(AudioID audio, GameObject obj);
        PlayingAudioId PlayEvent(string audio, GameObject obj);
        PlayingAudioId PlayEventWithCallback(string audio, GameObject obj, AkCallbackManager.EventCallback callback);
        /// <summary>
        /// StopEvent takes the PlayingAudioId that a PlayEvent call returned, so a caller must keep
        /// that handle to stop that one event.
        /// </summary>
        void StopEvent(PlayingAudioId audio);

        void StopAll();

        void SetState(AudioGroupID state);

        void SetSwitch(AudioGroupID state, GameObject go);
        void SetSwitch(string collisionMaterial, string go, GameObject gameObject);

        void SetValue(AudioID variable, float value);
        void SetValue(AudioID variable, float value, GameObject go);
        void SetAuxiliarySend(AudioGroupID auxiliary, float setValue, GameObject go);
    }
}
