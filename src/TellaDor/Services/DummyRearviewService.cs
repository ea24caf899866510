/*
 * Stands in for the rearview service without handling any mirrors. It reports ready when a scene
 * initializes it and not ready when the exercise ends. Every other member does nothing, or returns
 * null or false, and its left and right switch events are not raised in this class.
 */
#region using

using System;
using System.Collections.Generic;

#endregion using

namespace TellaDor.Services
{
    #region using

    using UnityEngine;
    using Zenject;

    #endregion using

    public class DummyRearviewService : AbstractService, IRearviewService
    {
        public DummyRearviewService(ServiceHelper serviceHelper) : base(serviceHelper)
        {
        }

        #region IService impl

        public override event ServiceReady                  OnServiceReady;
        public override event ServiceInitializationFailed   OnServiceFailed;

        #endregion IService impl

        #region ISceneService impl

        /// <summary>
        /// Raises OnServiceReady synchronously, so listeners must subscribe before the scene calls
        /// this method.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            IsServiceReady = true;
            if (OnServiceReady != null) OnServiceReady(this);
        }

        public void FinalizeInScene()
        {
        }

        public void OnExerciseEndInScene()
        {
            // No event is raised here, so callers learn of the change only by reading
            // IsServiceReady.
            IsServiceReady = false;
        }

        #endregion ISceneService impl

        #region IRearviewService

        public event Action<bool> OnRightSwitched;
        public event Action<bool> OnLeftSwitched;

        public void AddRearview(RearviewDescriptor rearviewDescriptor)
        {
        }

        public RearviewConfiguration GetConfigurations()
        {
            // Callers receive no configuration object and must handle null.
            return null;
        }

        /// <summary>Activa/Desactiva los retrovisores del lado izquierdo.</summary>
        /// <param name="on">Activar/Desactivar.</param>
        public void SwitchLeftRearviews(bool on)
        {
        }

        /// <summary>Activa/Desactiva los retrovisores del lado derecho.</summary>
        /// <param name="on">Activar/Desactivar.</param>
        public void SwitchRightRearviews(bool on)
        {
        }

        /// <summary>Devuelve las cámaras de todos los retrovisores.</summary>
        /// <returns>Colección de cámaras asociadas a lós retrovisores.</returns>
        public List<Camera> GetRearviewCameras()
        {
            // Callers get null rather than an empty list, so they must check it before iterating.
            return null;
        }

        #endregion IRearviewService
        #region IDisposable impl

        public void Dispose()
        {
        }

        #endregion IDisposable impl
        #region ITickable impl

        public void Tick()
        {
        }

        #endregion ITickable impl

        public void RandomizeMirrorsRegulation()
        {
            
        }

        /// <summary>
        /// The result is false on every call, and RandomizeMirrorsRegulation does not change it.
        /// </summary>
        public bool CheckMirrorsRegulation()
        {
            return false;
        }
    }
}
