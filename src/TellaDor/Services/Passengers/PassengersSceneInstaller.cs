/*
 * Chooses which passenger service to bind in the scene container from the run mode, the vehicle
 * type and the Product_Root configuration value. Each chosen service is created from its prefab in
 * a subcontainer as a singleton. It is also exposed as ISceneService through FromResolve, so scene
 * lifecycle calls reach that same instance. If no mode matches, nothing is bound.
 */
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class PassengersSceneInstaller : JALTALORMonoInstaller
    {
        [SerializeField]
        private GameObject servicePrefab;

        [SerializeField]
        private GameObject piServicePrefab;
        
        [SerializeField]
        private GameObject replayServicePrefab;

        [SerializeField]
        private GameObject basicServicePrefab;

        /// <summary>
        /// These injected fields are read inside InstallBindings, so they must be injected before
        /// bindings are installed.
        /// </summary>
        [Inject]
        private IVehicleDatabaseService _vehicleDb;

        [Inject]
        private IContextService _contextService;

        /// <summary>
        /// Simulation and test-scene modes share one path. Instructor and replay modes each take
        /// their own path.
        /// </summary>
        public override void InstallBindings()
        {
            if (SimMode.IsSimulationMode() || SimMode.IsTestSceneMode())
            {
                InstallPassengersScene();
            }
            else if (SimMode.IsInstructorMode())
            {
                InstallPIPassengersScene();
            }
            else if (SimMode.IsReplayMode())
            {
                InstallReplayPassengersScene();
            }
        }

        /// <summary>
        /// Bus vehicles get servicePrefab and others get basicServicePrefab. Both branches bind the
        /// same two interfaces, so consumers do not depend on which prefab was used.
        /// </summary>
        private void InstallPassengersScene()
        {
            if (InstallAsBus())
            {
                Container.Bind<IPassengersService>()
                    .FromSubContainerResolve().ByNewPrefab(servicePrefab)
                    .AsSingle();

                Container.Bind<ISceneService>()
                    .To<IPassengersService>()
                    .FromResolve();
            }
            else
            {
                Container.Bind<IPassengersService>()
                    .FromSubContainerResolve().ByNewPrefab(basicServicePrefab)
                    .AsSingle();

                Container.Bind<ISceneService>()
                    .To<IPassengersService>()
                    .FromResolve();
            }
        }

        private void InstallPIPassengersScene()
        {
            // The check is an exact string comparison. Any other value, including a missing one,
            // falls through to DummyPIPassengersService.
            if (Configuration.GetValue("Product_Root") == "STPI")
            {
                Container.Bind<IPIPassengersService>()
                    .FromSubContainerResolve().ByNewPrefab(piServicePrefab)
                    .AsSingle();

                Container.Bind<ISceneService>()
                    .To<IPIPassengersService>()
                    .FromResolve();
            }
            else
            {
                // BindInterfacesTo binds every interface the dummy implements to one shared
                // instance.
                Container.BindInterfacesTo<DummyPIPassengersService>().AsSingle();
            }
        }
        
        private void InstallReplayPassengersScene()
        {
            // Outside STPI, replay mode binds no passenger service at all.
            if (Configuration.GetValue("Product_Root") != "STPI")
            {
                return;
            }

            Container.Bind<IReplayPassengersService>()
                .FromSubContainerResolve().ByNewPrefab(replayServicePrefab)
                .AsSingle();

            Container.Bind<ISceneService>()
                .To<IReplayPassengersService>()
                .FromResolve();
        }

        /// <summary>
        /// Reads VEHICLE_TYPE from the original exercise parameters. PIPassengersService instead
        /// reads VEHICLE_TYPE_SIM from the context variables.
        /// </summary>
        private bool InstallAsBus()
        {           
            return _vehicleDb.GetByMenuKey(_contextService.OriginalExerciseParameteres["VEHICLE_TYPE"]).IsBus();        
        }
    }
}
