/*
 * Infraction service for replays: it takes infraction events and points from replay player objects
 * found in the scene and passes them on to its own subscribers. InitializeInScene reads the
 * notification setting, copies the recorded infraction list from a ReplayInfractionPlayer and
 * subscribes to that player's events. It also hooks a ReplayInfractionPointsPlayer's points event,
 * then reports ready. Either player may be absent, and then that part is skipped.
 * OnExerciseEndInScene detaches from both players, while FinalizeInScene empties and drops the
 * stored list.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.Replay;
using UnityEngine;
using Object = System.Object;

namespace TellaDor.Services.Infraction
{
    public class ReplayInfractionService : MonoService, IInfractionService
    {
        [Zenject.InjectAttribute] 
        private TellaDor.Configuration.IConfiguration _configuration;
                    
        /// <summary>
        /// Starts empty and is filled once from the replay player in InitInfractionList;
        /// GetInfractionList hands out copies of it.
        /// </summary>
        private List<InfractionEventData> _infractionEventDataList = new List<InfractionEventData>();
        private bool _displayInfractions;
        private ReplayInfractionPlayer _replayInfractionPlayer;
        private ReplayInfractionPointsPlayer _replayInfractionPointsPlayer;

        private event Action<InfractionEventData> OnAnyInfraction;
        private event Action<InfractionPointsData> OnInfractionPoints;
        public int SecurityMaxPoints { get; set; }
        public int EfficiencyMaxPoints { get; set; }
        /// <summary>
        /// Written only when the replay points player raises its event; the private setters keep
        /// them read-only for callers.
        /// </summary>
        public int SecurityCurrentPoints { get; private set; }
        public int EfficiencyCurrentPoints { get; private set; }
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A duplicate instance reports failure and skips the rest of initialization.
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, ErrorType.UNITIALIZED, ServiceHelper.INITIALIZATION_ERROR, $"Service {ServiceName} has been instanced twice");
                return;
            }

            _configuration.TryGetValue("Product_InfractionsNotification", out _displayInfractions);
            InitInfractionList();
            InitInfractionPoints();
            NotifyIsReady();
        }

        private void NotifyIsReady()
        {
            IsServiceReady = true; 
            OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {
            // Empties the stored list and then releases it.
            _infractionEventDataList.Clear();
            _infractionEventDataList = null;
        }

        public void InitInfractionList()
        {
            // FindObjectOfType returns an active ReplayInfractionPlayer from the scene, or null.
            // With no player, the list stays empty and no infraction events are forwarded.
            _replayInfractionPlayer = FindObjectOfType<ReplayInfractionPlayer>();
            if (_replayInfractionPlayer == null)
            {
                return;
            }
            
            // The recorded events are copied first and the live event is subscribed after. Events
            // raised later are forwarded but not added to this list.
            _infractionEventDataList.AddRange(_replayInfractionPlayer.InfractionEventDataList);
            _replayInfractionPlayer.OnAnyInfraction += ReplayInfractionPlayerOnAnyInfraction;
        }

        private void InitInfractionPoints()
        {
            _replayInfractionPointsPlayer = FindObjectOfType<ReplayInfractionPointsPlayer>();
            if (_replayInfractionPointsPlayer == null)
            {
                return;
            }

            // Without a points player, the current points stay at their last values and
            // OnInfractionPoints is never raised.
            _replayInfractionPointsPlayer.OnInfractionPoints += ReplayInfractionPlayerOnInfractionPoints;
        }

        private void ReplayInfractionPlayerOnAnyInfraction(InfractionEventData infractionEventData)
        {
            OnAnyInfraction?.Invoke(infractionEventData);
        }

        private void ReplayInfractionPlayerOnInfractionPoints(InfractionPointsData infractionPointsData)
        {
            // The points are stored before subscribers are told, so a handler that reads
            // SecurityCurrentPoints sees the new value. Subscribers get a new InfractionPointsData
            // built from the stored values.
            SecurityCurrentPoints = infractionPointsData.CurrentSecurityPoints;
            EfficiencyCurrentPoints = infractionPointsData.CurrentEfficiencyPoints;
            OnInfractionPoints?.Invoke(new InfractionPointsData(SecurityCurrentPoints, EfficiencyCurrentPoints));
        }

        public List<InfractionEventData> GetInfractionList()
        {
            // Returns a copy, so callers cannot change the stored list.
            return new List<InfractionEventData>(_infractionEventDataList);
        }

        /// <summary>
        /// Always -1; counts by category are not kept.
        /// </summary>
        public int Count(Category category)
        {
            return -1;
        }

        public void SubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            OnAnyInfraction += callback;
        }

        public void UnSubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            OnAnyInfraction -= callback;
        }

        public void SubscribeInfractionPoints(Action<InfractionPointsData> onInfractionPoints)
        {
            OnInfractionPoints += onInfractionPoints;
        }
        
        public void UnSubscribeInfractionPoints(Action<InfractionPointsData> onInfractionPoints)
        {
            OnInfractionPoints -= onInfractionPoints;
        }

        /// <summary>
        /// Clears the ready flag, then detaches from whichever replay players were found.
        /// </summary>
        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
            if (_replayInfractionPlayer != null)
                _replayInfractionPlayer.OnAnyInfraction -= ReplayInfractionPlayerOnAnyInfraction;
            if (_replayInfractionPointsPlayer != null)
                _replayInfractionPointsPlayer.OnInfractionPoints -= ReplayInfractionPlayerOnInfractionPoints;
        }

        /// <summary>
        /// Always 0 for any id.
        /// </summary>
        public int Count(InfractionId id)
        {
            return 0;
        }

        public void SetDisplayInfractions(bool display)
        {
            _displayInfractions = display;
        }

        public bool GetDisplayInfractions()
        {
            return _displayInfractions;
        }
    }
}
