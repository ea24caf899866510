using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Infraction;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Zenject;

namespace TellaDor.EventLog
{
    /// <summary>
    /// Keeps the exercise's history for its results: every infraction (security or efficiency),
    /// every breakdown of the user vehicle, the wind direction changes and the events that the
    /// scene's event factories raise, each stamped with the exercise time. The lists are read when
    /// the exercise result is consolidated.
    /// </summary>
    public class EventHistoryLogger : MonoBehaviour, IDisposable
    {
        public List<HistoryLog> infractionHistoryLog = new List<HistoryLog>();
        public List<EventHistoryLog> eventHistoryLog = new List<EventHistoryLog>();
        public List<BreakdownHistoryLog> breakdownHistoryLog = new List<BreakdownHistoryLog>();

        [InjectOptional] private ILocalizationService localization;
        [InjectOptional] private IInfractionService infractionService;
        [InjectOptional] private IVehicleService vehicleService;
        [InjectOptional] private IEnvironmentService environmentService;
        [InjectOptional] private ExerciseTimeManager exerciseTimeManager;
        [InjectOptional] private List<IEventFactory> eventFactories = new List<IEventFactory>();

        private IBreakdownController breakdownController;
        private bool disposed;

        [Inject]
        private void Init()
        {
            if (infractionService != null)
                infractionService.SubscribeAnyInfraction(OnInfraction);
            if (vehicleService != null)
                vehicleService.SubscribeVehicleReady(OnVehicleReady);
            if (environmentService != null)
                environmentService.OnWindConfiguration += OnWindConfiguration;
            foreach (IEventFactory factory in eventFactories ?? new List<IEventFactory>())
            {
                factory.OnEvent += AddEvent;
                factory.Init();
            }
        }

        /// <summary>
        /// Exercise time in seconds, or the time since the scene started when there is no
        /// exercise clock.
        /// </summary>
        private float CurrentTime => exerciseTimeManager != null ? exerciseTimeManager.GetCurrentTime() : Time.timeSinceLevelLoad;

        /// <summary>
        /// Adds an event log entry raised by a factory or another part of the scene.
        /// </summary>
        public void AddEvent(EventHistoryLog log)
        {
            if (log == null)
                return;
            eventHistoryLog.Add(log);
        }

        /// <summary>
        /// Adds an event by id, with its body text (a localization key is translated).
        /// </summary>
        public void AddEvent(int id, string body)
        {
            var log = localization != null
                ? new EnvironmentHistoryLog(id, body, CurrentTime, localization)
                : new EventHistoryLog(id, CurrentTime) { Body = body };
            eventHistoryLog.Add(log);
        }

        private void OnInfraction(InfractionEventData infraction)
        {
            if (localization == null)
                return;
            HistoryLog log = infraction.Category == Category.Efficiency
                ? new EfficiencyHistoryLog(infraction, localization)
                : new SecurityHistoryLog(infraction, localization);
            infractionHistoryLog.Add(log);
        }

        private void OnVehicleReady()
        {
            if (disposed || vehicleService.MainVehicle == null)
                return;
            breakdownController = vehicleService.MainVehicle.BreakdownController;
            if (breakdownController != null)
                breakdownController.OnBrokendown += OnBrokendown;
        }

        private void OnBrokendown(Breakdown breakdown)
        {
            if (localization == null || breakdown == null)
                return;
            breakdownHistoryLog.Add(new BreakdownHistoryLog(breakdown, CurrentTime, localization));
        }

        private void OnWindConfiguration(EnvironmentParams.TIntensity intensity, EnvironmentParams.TDirection direction)
        {
            AddEvent((int)VehicleEventID.WIND_DIRECTION, "WIND_" + direction + "_" + intensity);
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            if (infractionService != null)
                infractionService.UnSubscribeAnyInfraction(OnInfraction);
            if (environmentService != null)
                environmentService.OnWindConfiguration -= OnWindConfiguration;
            if (breakdownController != null)
                breakdownController.OnBrokendown -= OnBrokendown;
            foreach (IEventFactory factory in eventFactories ?? new List<IEventFactory>())
            {
                factory.OnEvent -= AddEvent;
                factory.Dispose();
            }
        }
    }
}
