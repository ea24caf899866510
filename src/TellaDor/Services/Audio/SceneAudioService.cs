using System.Collections.Generic;
using TellaDor.Services.Audio.Managers;

namespace TellaDor.Services.Audio
{
    /// <summary>
    /// Starts and stops the scene's audio managers with the scene: a manager that registers
    /// (or sits under this object) gets Init when the scene initializes, or at once if it registers
    /// later, and Finish when the scene finalizes.
    /// </summary>
    public class SceneAudioService : MonoService, ISceneAudioService
    {
        private readonly List<ISceneAudioManager> managers = new List<ISceneAudioManager>();
        private bool sceneInitialized;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public void RegisterManager(BaseAudioManager manager)
        {
            if (manager == null || managers.Contains(manager))
            {
                return;
            }
            managers.Add(manager);
            if (sceneInitialized)
            {
                manager.Init();
            }
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, (int)GROUP_TAGS.SOUND, ServiceHelper.INITIALIZATION_ERROR,
                    string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }

            foreach (BaseAudioManager manager in GetComponentsInChildren<BaseAudioManager>(true))
            {
                RegisterManager(manager);
            }

            sceneInitialized = true;
            // A copy, since a manager's Init may register further managers.
            foreach (ISceneAudioManager manager in managers.ToArray())
            {
                manager.Init();
            }

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void OnExerciseEndInScene()
        {
        }

        public void FinalizeInScene()
        {
            sceneInitialized = false;
            foreach (ISceneAudioManager manager in managers.ToArray())
            {
                manager.Finish();
            }
            managers.Clear();
            IsServiceReady = false;
        }
    }
}
