using UnityEngine;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Base of the components that drive one group of sounds. The scene audio service (when there
    /// is one) gets each manager registered at injection and calls Init and Finish with the scene;
    /// between the two, UpdateManager runs every frame. The helpers play and stop events and set
    /// switches, states and values through the global audio service, on this object unless another
    /// is given, and do nothing while there is no audio service.
    /// </summary>
    public abstract class BaseAudioManager : MonoBehaviour, ISceneAudioManager
    {
        [Inject] protected IGlobalAudioService globalAudioService;

        protected bool initialized;

        [Inject]
        private void RegisterInScene([InjectOptional] ISceneAudioService sceneAudioService)
        {
            if (sceneAudioService != null)
            {
                sceneAudioService.RegisterManager(this);
            }
        }

        /// <summary>
        /// Runs InitManager once; a second call before Finish does nothing.
        /// </summary>
        public void Init()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            InitManager();
        }

        /// <summary>
        /// Runs FinalizeManager if the manager was initialized.
        /// </summary>
        public void Finish()
        {
            if (!initialized)
            {
                return;
            }
            initialized = false;
            FinalizeManager();
        }

        protected virtual void Update()
        {
            if (initialized)
            {
                UpdateManager();
            }
        }

        protected virtual void InitManager()
        {
        }

        protected virtual void UpdateManager()
        {
        }

        protected virtual void FinalizeManager()
        {
        }

        protected PlayingAudioId PlayEvent(AudioID audio)
        {
            return PlayEvent(audio, gameObject);
        }

        protected PlayingAudioId PlayEvent(AudioID audio, GameObject go)
        {
            return globalAudioService != null ? globalAudioService.PlayEvent(audio, go) : null;
        }

        /// <summary>
        /// Stops the event if there is one. force is passed where a sound is stopped to be replaced
        /// at once; the event stops the same way.
        /// </summary>
        protected void StopEvent(PlayingAudioId audio, bool force = false)
        {
            if (audio != null && globalAudioService != null)
            {
                globalAudioService.StopEvent(audio);
            }
        }

        /// <summary>
        /// Stops the event and clears the caller's handle, so a second call does nothing.
        /// </summary>
        protected void StopEvent(ref PlayingAudioId audio, bool force = false)
        {
            StopEvent(audio, force);
            audio = null;
        }

        protected void SetSwitch(AudioGroupID state, GameObject go)
        {
            if (globalAudioService != null)
            {
                globalAudioService.SetSwitch(state, go);
            }
        }

        protected void SetState(AudioGroupID state)
        {
            if (globalAudioService != null)
            {
                globalAudioService.SetState(state);
            }
        }

        /// <summary>
        /// Sets the parameter globally.
        /// </summary>
        protected void SetValue(AudioID variable, float value)
        {
            if (globalAudioService != null)
            {
                globalAudioService.SetValue(variable, value);
            }
        }

        /// <summary>
        /// Sets the parameter on the given object.
        /// </summary>
        protected void SetValue(AudioID variable, float value, GameObject go)
        {
            if (globalAudioService != null)
            {
                globalAudioService.SetValue(variable, value, go);
            }
        }

        protected void SetAuxiliarySend(AudioGroupID auxiliary, float setValue, GameObject go)
        {
            if (globalAudioService != null)
            {
                globalAudioService.SetAuxiliarySend(auxiliary, setValue, go);
            }
        }
    }
}
