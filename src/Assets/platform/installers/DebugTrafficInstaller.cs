/*
 * Zenject installer for a debug traffic setup: the vehicle factory and DebugTrafficService are
 * each created once from a prefab and exposed both under their service interface and under
 * ISceneService. Two factories, which build collider and player-finder components from the prefabs
 * in Settings, are bound only for injection into DebugTrafficService.
 */
using VehicleFactory;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace Assets.platform.installers
{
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
            // Both interfaces share a single binding, so only one instance of
            // the factory prefab is created. The same holds for the traffic service bindings.
            Container.Bind<ITrafficVehicleFactoryService, ISceneService>().To<TrafficVehicleFactoryService>().FromComponentInNewPrefab(_trafficVehiclesFactory.gameObject).AsSingle();
            Container.Bind<ITrafficService, ISceneService>().To<DebugTrafficService>().FromComponentInNewPrefab(_trafficService).AsSingle();
            // WhenInjectedInto limits both factory bindings to DebugTrafficService, so another
            // class asking for these factory types is not served by them.
            Container.BindFactory<EncapsulateColliderUtility, DebugTrafficService.ColliderFactory>()
                .FromComponentInNewPrefab(settings.encapsulateColliderPrefab.gameObject)
                .WhenInjectedInto<DebugTrafficService>();
            Container.BindFactory<JALTALORTrafficPlayerFinder, DebugTrafficService.PlayerFinderFactory>()
                .FromComponentInNewPrefab(settings.PlayerFinder.gameObject)
                .WhenInjectedInto<DebugTrafficService>();
        }
    }
}
