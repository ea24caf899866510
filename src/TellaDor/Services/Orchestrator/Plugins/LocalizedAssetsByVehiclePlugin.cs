/*
 * Adapts the loaded scene to the vehicle in the exercise parameters. Every
 * LocalizedAssetsByVehicleDescriptor in the scene lists per-vehicle object sets and a default set.
 * Initialize activates the set whose userVehicleId equals the VEHICLE_TYPE parameter, destroys the
 * other sets, and keeps the defaults only when nothing in that descriptor matched. It also records
 * whether the matching entry overrides traffic settings. GetTrafficSetting searches the
 * descriptors stored by Initialize, so it needs Initialize to have run first.
 */
using System;
using TellaDor.HUD;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class LocalizedAssetsByVehiclePlugin : BaseOrchestratorPlugin, ILocalizedAssetsByVehiclePlugin
    {
        [Inject] private IContextService contextService;
        private LocalizedAssetsByVehicleDescriptor[] descriptors;
        /// <summary>
        /// Overwritten on every match in every descriptor, so the last match wins; it stays false
        /// when nothing matches.
        /// </summary>
        private bool _overrideTrafficSettings = false;
        private bool gameObjectsLocalized;

        public bool OverrideTrafficSettings
        {
            get { return _overrideTrafficSettings; }
        }

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);
            // Stored for GetTrafficSetting. FindObjectsOfType returns an empty array when no
            // descriptor exists, and the loop then does nothing.
            descriptors = UnityEngine.Object.FindObjectsOfType<LocalizedAssetsByVehicleDescriptor>();

            if (descriptors != null)
            {
                foreach (var _descriptor in descriptors)
                {
                    LocalizateAssets(_descriptor);
                    CheckIfOverridesTrafficSettings(_descriptor);
                }
            }

            Initialized();
        }

        /// <summary>
        /// Returns the setting of the first entry, in descriptor order, whose id equals
        /// VEHICLE_TYPE; with no match it logs an error and returns null.
        /// </summary>
        public TrafficSetting GetTrafficSetting()
        {
            foreach (var descriptor in descriptors)
            {
                foreach (var vehicleId in descriptor.vehicleIds)
                {
                    // The dictionary indexer throws KeyNotFoundException when the parameters have
                    // no VEHICLE_TYPE key.
                    if (contextService.OriginalExerciseParameteres["VEHICLE_TYPE"] == vehicleId.userVehicleId)
                    {
                        return vehicleId.trafficSetting;
                    }
                }
            }

            Debug.LogError(
                "En el LocalizedAssetsByVehicleDescriptor se dice que este vehículo sobreescribe los trafficSettings de escena pero no se han sido asignados en el componente");
            return null;
        }

        public override void Dispose()
        {
            Disposed();
        }

        private void LocalizateAssets(LocalizedAssetsByVehicleDescriptor _descriptor)
        {
            gameObjectsLocalized = false;
            foreach (var vehicleId in _descriptor.vehicleIds)
            {
                if (contextService.OriginalExerciseParameteres["VEHICLE_TYPE"] != vehicleId.userVehicleId)
                {
                    foreach (var gameObject in vehicleId.sceneAssetsForVehicle)
                    {
                        GameObject.Destroy(gameObject);
                    }
                }
                else
                {
                    foreach (var gameObject in vehicleId.sceneAssetsForVehicle)
                    {
                        gameObject.SetActive(true);
                    }

                    // This flag is reset for each descriptor, so only a match in this descriptor
                    // destroys its default objects.
                    gameObjectsLocalized = true;
                }
            }

            // Example: the entries have ids A and B and VEHICLE_TYPE is B. A's objects are
            // destroyed, B's are activated and the defaults are destroyed. With VEHICLE_TYPE C,
            // both sets are destroyed and the defaults are activated.
            if (_descriptor.defaultGameObjects.sceneAssets != null)
            {
                if (gameObjectsLocalized)
                {
                    foreach (var gameObjectDefault in _descriptor.defaultGameObjects.sceneAssets)
                    {
                        GameObject.Destroy(gameObjectDefault);
                    }
                }
                else
                {
                    foreach (var gameObjectDefault in _descriptor.defaultGameObjects.sceneAssets)
                    {
                        gameObjectDefault.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Runs after LocalizateAssets for the same descriptor, so a match in a later descriptor
        /// replaces the flag set by an earlier one.
        /// </summary>
        private void CheckIfOverridesTrafficSettings(LocalizedAssetsByVehicleDescriptor _descriptor)
        {
            foreach (var vehicleId in _descriptor.vehicleIds)
            {
                if (contextService.OriginalExerciseParameteres["VEHICLE_TYPE"] == vehicleId.userVehicleId)
                {
                    _overrideTrafficSettings = vehicleId.overridesTrafficSetting;
                }
            }
        }
    }
}
