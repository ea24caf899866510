/*
 * Shows or hides rows of the instructor traffic panel. Availability starts from a configuration
 * flag. InitializeComponent then lets the current scenario's database entry override it and reads
 * the train-rail and army-event flags, which ShowComponent later uses to hide rows. Obstacle rows
 * are hidden at initialization when the remote vehicle data does not list their id.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_Traffic : InstructorHComponent
    {
        [Inject]
        private IConfiguration _configuration;

        [Inject]
        private IContextService _contextService;

        private HDES_PI_Traffic trafficDescriptor;

        /// <summary>
        /// Both flags stay false unless set during initialization, so a disabled panel or a missing
        /// SCENARIO parameter hides these rows on show.
        /// </summary>
        private bool _trainRailAvailable;

        private bool _armyEventslAvailable;

        [Inject]
        private IVehicleService vehicleService;

        protected override void CheckCategoryAvailability()
        {
            _configuration.TryGetValue("Product_EnableEntitiesCrossing", out Available);

        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            trafficDescriptor = (HDES_PI_Traffic)descriptor;

            if (!Available)
            {
                return;
            }

            CheckAvailabilityByScenery();
            CheckArmyEvents();
            CheckItemsAvailability();
        }

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            // Deactivating the parent object hides the whole row, not just the selectable.
            if (!_trainRailAvailable)
                trafficDescriptor.TrainSelectable.transform.parent.gameObject.SetActive(false);

            if (!_armyEventslAvailable)
            {
                trafficDescriptor.AmbushSelectable.transform.parent.gameObject.SetActive(false);
                trafficDescriptor.BarricadeSelectable.transform.parent.gameObject.SetActive(false);
                trafficDescriptor.SuspiciousVehicleIEDSelectable.transform.parent.gameObject.SetActive(false);
                trafficDescriptor.DeadAnimalIEDSelectable.transform.parent.gameObject.SetActive(false);
            }
        }

        private void CheckAvailabilityByScenery()
        {
            string scene;
            if (_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scene))
            {
                // First throws when no scenario entry has this value. A matching entry replaces
                // the flag-based Available, so it can turn off a panel the configuration enabled.
                var currentScenario = _configuration.OriginalSimParametersDB
                    .GetParamByID("SCENARIO")
                    .Values
                    .First(x => x.Value.Equals(scene));

                _trainRailAvailable = currentScenario.HasTrainRail.Equals("1");
                Available = currentScenario.HasCrossingEntities.Equals("1");
            }

        }

        private void CheckArmyEvents()
        {
            _configuration.TryGetValue("Product_Has_ArmyEvents", out _armyEventslAvailable);
        }

        private void CheckItemsAvailability()
        {
            // Each entry stays visible only if its id is in the obstacle list. This loop runs even
            // when the scenario has just set Available to false.
            foreach (var item in trafficDescriptor.ObstacleSelectables)
            {
                if (!vehicleService.RemoteStaticInfo.TrafficObstacles().Contains(item.id))
                {
                    item.component.transform.parent.gameObject.SetActive(false);
                }
            }
        }
    }
}
