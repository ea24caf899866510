/*
 * Registers one VehicleDatabaseService, created from the configured prefab, as a single instance
 * and exposes that instance through IVehicleDatabaseService and IGlobalService.
 */
using System;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class VehicleDatabaseInstaller : MonoInstaller
{
    [Serializable]
    public class Settings
    {
        public VehicleDatabaseService databaseService;
    }

    public Settings settings;

    public override void InstallBindings()
    {
        Container.Bind<VehicleDatabaseService>()
            .FromComponentInNewPrefab(settings.databaseService.gameObject)
            .AsSingle();

        // FromResolve reuses the bound single instance rather than creating another.
        Container.Bind<IVehicleDatabaseService>().To<VehicleDatabaseService>().FromResolve();
        Container.Bind<IGlobalService>().To<VehicleDatabaseService>().FromResolve();
    }
}
