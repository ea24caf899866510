using VehicleFactory;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace Assets.platform.installers
{
    /// <summary>
    /// Binds the debug traffic service and the vehicle factory, each under two interfaces.
    /// </summary>
    public class DebugTrafficInstaller : JALTALORMonoInstaller
    {
        [System.Serializable]
        public class Settings
        {
            public EncapsulateColliderUtility encapsulateColliderPrefab;
            public JALTALORTrafficPlayerFinder PlayerFinder;
        }

        public Settings settings;

        [SerializeField] private GameObject _trafficService;
        [SerializeField] private TrafficVehicleFactoryService _trafficVehiclesFactory;

        public override void InstallBindings()
        {
            Container.Bind<ITrafficVehicleFactoryService>().To<TrafficVehicleFactoryService>().FromComponentInNewPrefab(_trafficVehiclesFactory.gameObject).AsSingle();
            // This is a separate binding from the one above, so it creates a second instance of
            // the factory prefab. The same holds for the traffic service bindings.
            Container.Bind<ISceneService>().To<TrafficVehicleFactoryService>().FromComponentInNewPrefab(_trafficVehiclesFactory.gameObject).AsSingle();
            Container.Bind<ITrafficService>().To<DebugTrafficService>().FromComponentInNewPrefab(_trafficService).AsSingle();
            Container.Bind<ISceneService>().To<DebugTrafficService>().FromComponentInNewPrefab(_trafficService).AsSingle();
            // These factories are visible only to DebugTrafficService, not to other consumers.
            Container.BindFactory<EncapsulateColliderUtility, DebugTrafficService.ColliderFactory>()
                .FromComponentInNewPrefab(settings.encapsulateColliderPrefab.gameObject)
                .WhenInjectedInto<DebugTrafficService>();
            Container.BindFactory<JALTALORTrafficPlayerFinder, DebugTrafficService.PlayerFinderFactory>()
                .FromComponentInNewPrefab(settings.PlayerFinder.gameObject)
                .WhenInjectedInto<DebugTrafficService>();
        }
    }
}
