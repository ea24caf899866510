/*
 * Chooses and binds the traffic service, the traffic vehicle factory, and the collider and
 * player-finder factories that the chosen service receives. In training manager mode
 * FakeTrafficService is bound; otherwise the default prefab is used unless the custom service
 * definitions supply a replacement service prefab or vehicle factory prefab. The concrete type
 * found on the chosen service prefab decides both which interfaces are bound and which class the
 * two factories are injected into.
 */
using VehicleFactory;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace Assets.platform.installers
{
    public class TrafficInstaller : JALTALORMonoInstaller
    {
        [System.Serializable]
        public class Settings
        {
            public EncapsulateColliderUtility encapsulateColliderPrefab;
            public JALTALORTrafficPlayerFinder PlayerFinder;
        }

        public Settings settings;

        [SerializeField] private GameObject _trafficService;
        [SerializeField] private GameObject _trainingManagerTrafficService;
        [SerializeField] private GameObject _trafficVehiclesFactory;
        public override void InstallBindings()
        {
            // The type is read from the default prefab even in training manager mode, so the
            // factory bindings below always have a target; _trafficService must carry an
            // ITrafficService component or the GetType calls below throw.
            var trafficType = _trafficService.GetComponent<ITrafficService>();
            var trafficServicePrefab = _trafficService;
            if (SimMode.IsTrainingManagerMode())
            {
                Container.BindInterfacesTo<FakeTrafficService>().AsSingle();
            }
            else
            {
                var customDefinitions = CustomServicesDefinition(Container);
                if (customDefinitions != null)
                {
                    if (customDefinitions.TrafficServiceImpl != null)
                    {
                        trafficType = customDefinitions.TrafficServiceImpl.GetComponent<ITrafficService>();
                        trafficServicePrefab = customDefinitions.TrafficServiceImpl;
                    }

                    if (customDefinitions.TrafficVehicleFactoryImpl != null)
                    {
                        // Overwrites the serialized field, so the replacement stays on this
                        // installer instance.
                        _trafficVehiclesFactory = customDefinitions.TrafficVehicleFactoryImpl;
                    }
                }
                // Binding by runtime type lets a custom prefab supply any ITrafficService
                // implementation, exposed under all of its interfaces.
                Container.BindInterfacesTo(trafficType.GetType()).FromComponentInNewPrefab(trafficServicePrefab)
                    .AsSingle();
            }
            // The vehicle factory is bound in every mode, training manager mode included.
            Container.BindInterfacesTo<TrafficVehicleFactoryService>().FromComponentInNewPrefab(_trafficVehiclesFactory.gameObject).AsSingle();

            Container.BindFactory<EncapsulateColliderUtility, TrafficService.ColliderFactory>()
                .FromComponentInNewPrefab(settings.encapsulateColliderPrefab.gameObject)
                .WhenInjectedInto(trafficType.GetType());
            Container.BindFactory<JALTALORTrafficPlayerFinder, TrafficService.PlayerFinderFactory>()
                .FromComponentInNewPrefab(settings.PlayerFinder.gameObject)
                .WhenInjectedInto(trafficType.GetType());
        }
    }
}
