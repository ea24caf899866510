using System.Collections.Generic;
using TellaDor.Services.Audio.Managers;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio
{
    /// <summary>
    /// Starts and stops the scene's audio managers with the scene: a manager that registers
    /// (or sits under this object) gets Init when the scene initializes, or at once if it registers
    /// later, and Finish when the scene finalizes. The main vehicle's own sounds (its user vehicle's
    /// VehicleSounds, as its kind has them) are put on it when it is ready, so their managers register.
    /// </summary>
    public class SceneAudioService : MonoService, ISceneAudioService
    {
        [Inject] private IVehicleService vehicleService;
        [Inject] private IFactory<GameObject[], GameObject, bool> vehicleSoundsFactory;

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
            vehicleService.SubscribeVehicleReady(PlaceVehicleSounds);

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        private void PlaceVehicleSounds()
        {
            VehicleSounds sounds = vehicleService.StaticInfo.VehicleSounds;
            if (sounds != null)
            {
                vehicleSoundsFactory.Create(sounds.audioPieces, vehicleService.MainVehicle.Model3D);
                vehicleSoundsFactory.Create(sounds.AudioManagers, vehicleService.MainVehicle.Model3D);
            }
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
