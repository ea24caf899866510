/*
 * Builds scene-level environment objects through the Zenject container: an events prefab parented
 * under the given transform, the dust cloud found inside it, and optionally a deformable surface
 * nested under the events object. IsReady turns true and OnReady fires at the end of Initialize.
 * Dispose destroys both instances.
 */
using System;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    public class EnvironmentComponents : IEnvironmentComponents, IDisposable
    {
        public event Action OnReady;
        [Inject] private DiContainer _container;
        [Inject] private EnvironmentInstaller.Settings settings;

        private GameObject _envEventsInstance;
        private GameObject _deformableSurfaceEnvironmentInstance;
        private IDeformableSurfaceEnvironment _deformableSurfaceEnvironment;
        private DustCloudEnvironment _dustCloudEnvironment;
        
        private GameObject _replayVehicle;

        public bool IsReady { get; private set; }

        /// <summary>
        /// Must be called before Initialize to reach the deformable surface; a later call only
        /// stores the object.
        /// </summary>
        public void SetGraphicVehicle(GameObject vehicle)
        {
            _replayVehicle = vehicle;
        }

        public void Initialize(Transform transform)
        {
            EnvEvents = _container.InstantiatePrefab(settings._envEvents);
            if (EnvEvents.IsNotNull())
            {
                _dustCloudEnvironment = EnvEvents.GetComponentInChildren<DustCloudEnvironment>();
                EnvEvents.transform.SetParent(transform);
            }

            if (settings.hasDeformableSurface)
            {
                // Created only when hasDeformableSurface is set. Its parent is the events
                // instance, so EnvEvents must exist at this point.
                _deformableSurfaceEnvironmentInstance = _container.InstantiatePrefab(settings._deformableSurface);
                _deformableSurfaceEnvironmentInstance.transform.SetParent(EnvEvents.transform);
                _deformableSurfaceEnvironment = _deformableSurfaceEnvironmentInstance.GetComponent<DeformableSurfaceEnvironment>();

                // Unity's bool conversion skips a null or destroyed replay vehicle.
                if (_replayVehicle)
                    _deformableSurfaceEnvironment.SetReplayVehicle(_replayVehicle);
            }

            IsReady = true;
            // Subscribers added after this point miss the event and can read IsReady instead.
            if (OnReady.IsNotNull()) OnReady.Invoke();
        }

        public GameObject EnvEvents
        {
            get => _envEventsInstance;
            private set => _envEventsInstance = value;
        }

        public DustCloudEnvironment DustCloudEnvironment
        {
            get => _dustCloudEnvironment;
        }

        public IDeformableSurfaceEnvironment DeformableSurfaceEnvironment
        {
            get => _deformableSurfaceEnvironment;
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(EnvEvents);
            if (_deformableSurfaceEnvironmentInstance)
                UnityEngine.Object.Destroy(_deformableSurfaceEnvironmentInstance);
        }
    }
}
