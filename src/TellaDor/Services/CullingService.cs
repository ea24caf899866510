/*
 * Wraps an injected CullingManager as a scene service: InitializeInScene starts culling, marks the
 * service ready and notifies subscribers, and FinalizeInScene stops culling, while exercise end
 * changes nothing.
 */
using Zenject;
using Core.CullingSystem;
using UnityEngine;

namespace TellaDor.Services
{
    public class CullingService : ICullingService
    {
        /// <summary>
        /// Zenject supplies the manager here, and InitializeInScene and FinalizeInScene both depend
        /// on it being set.
        /// </summary>
        [Inject]
        private void Construct(CullingManager cullingManager)
        {
            _cullingManager = cullingManager;
        }

        public string ServiceName
        {
            get;
            private set;
        }

        public bool IsServiceReady
        {
            get;
            private set;
        }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        
        private CullingManager _cullingManager;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            _cullingManager.InitializeCulling();

            // Readiness is set before the event fires, so handlers that query IsServiceReady see
            // true.
            IsServiceReady = true;

            if(OnServiceReady.IsNotNull())
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            _cullingManager.FinalizeCulling();
        }

        public void OnExerciseEndInScene()
        {
            
        }
    }
}
