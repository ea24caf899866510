/*
 * Implements IInfractionService without recording anything. Both Count overloads return 0,
 * GetInfractionList returns a new empty list on each call, and the subscribe and unsubscribe
 * methods drop their callbacks, so no infraction or points event ever reaches a subscriber.
 * Readiness is the only state: InitializeInScene sets it and raises OnServiceReady,
 * OnExerciseEndInScene clears it, and OnServiceFailed is never raised here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TellaDor.Services.Infraction
{
    public class DummyInfractionService : IInfractionService
    {
        public string ServiceName { get; }
        public bool IsServiceReady { get; private set; }

        public int SecurityMaxPoints { get; set; }
        public int EfficiencyMaxPoints { get; set; }
        /// <summary>
        /// Both current-point properties are getter-only with no initializer, so they stay 0; the
        /// settable maximums are not read anywhere in this class.
        /// </summary>
        public int SecurityCurrentPoints { get; }
        public int EfficiencyCurrentPoints { get; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            IsServiceReady = true;
            this.OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {

        }
        
        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        public int Count(Category category)
        {
            return 0;
        }

        public void SubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
         
        }

        public void UnSubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            
        }

        public void SubscribeInfractionPoints(Action<InfractionPointsData> OnInfractionPoints)
        {
        }

        public void UnSubscribeInfractionPoints(Action<InfractionPointsData> OnInfractionPoints)
        {
        }

        public int Count(InfractionId id)
        {
            return 0;
        }

        public void SetDisplayInfractions(bool display)
        {
        }

        /// <summary>
        /// Always true, whatever SetDisplayInfractions was given.
        /// </summary>
        public bool GetDisplayInfractions()
        {
            return true;
        }

        public List<InfractionEventData> GetInfractionList()
        {
            return new List<InfractionEventData>();
        }
    }
}
