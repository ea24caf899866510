/*
 * Registers the environment services in the Zenject container. InstallService first lets the
 * exercise's SCENARIO parameter override the configured environment type. It then binds either the
 * full service, or the debug service with only its components. The full service gets bridge
 * managers, a sky prefab chosen by VR state, shadow and post-processing managers, and one modifier
 * manager per weather or surface type. The physic environment service and its ground-material
 * factory are bound on both paths. Each manager contract has several bindings limited to
 * IEnvironmentService consumers, so Zenject hands them to the service as a list.
 */
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services.EnvironmentService.PostProcessing;
using TellaDor.Services.EnvironmentService.Shadow;
using TellaDor.Services.VR;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// The injected fields below are read during InstallBindings, so all three services must be
    /// resolvable when the installer itself is injected.
    /// </summary>
    public class EnvironmentInstaller : SMKMonoInstaller
    {
        [Inject]
        private IGlobalVRService _globalVrService;
        
        [Inject]
        private IConfiguration _configuration;
        
        [Inject] 
        private IContextService _contextService;
        
        /// <summary>
        /// These read the prefab slots from environmentSettings each time they are accessed, so
        /// they follow whatever is assigned in the serialized Settings.
        /// </summary>
        private GameObject ManagerPrefab => environmentSettings.environmentService;
        private GameObject DebugManagerPrefab => environmentSettings.debugEnvironmentService;
        private GameObject tmManagerPrefab => environmentSettings.tmEnvironmentService;

        /// <summary>
        /// Serialized inspector data for the installer; on the full path this same instance is also
        /// bound into the container, so consumers see the hasDeformableSurface value written during
        /// install.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            public GameObject _enviroSky;

            public GameObject _enviroSkyVR;

            public GameObject _envEvents;

            public GameObject _deformableSurface;

            public bool hasDeformableSurface;
            
            public enum EnvironmentType
            {
                Unity,
                DebugUnity,
            }
            /// <summary>
            /// Default choice from the inspector; InstallService may overwrite it from the
            /// scenario's DebugEnvironment before the switch reads it.
            /// </summary>
            public EnvironmentType environmentType;
            
            [Tooltip("This prefab will be instantiated only if Prefab Environment is selected")]
            public GameObject environmentService;
            
            [Tooltip("This prefab will be instantiated only if Prefab Environment is selected")]
            public GameObject debugEnvironmentService;
            
            public GameObject tmEnvironmentService;
            
            public PhysicEnvironmentService physicEnvironmentServicePrefab;
            public ExtendedGroundMaterialManager extendedGroundManagerPrefab;
        }
        
        public Settings environmentSettings = new Settings();

        /// <summary>
        /// The environment service is installed first, then physics; the physic environment
        /// bindings do not depend on which environment type was chosen.
        /// </summary>
        public override void InstallBindings()
        {
            InstallService();
            

            InstallPhysicEnvironment();
        }

        private void InstallService()
        {
            // The type can only be overridden when the exercise carries a SCENARIO parameter;
            // otherwise the serialized environmentType stands. First throws if no configured
            // SCENARIO value equals the exercise's, so the scenario name must exist in the
            // parameter database.
            if (_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out string scene))
            {
                var param = _configuration.OriginalSimParametersDB
                                          .GetParamByID("SCENARIO")
                                          .Values.First(x => x.Value.Equals(scene));

                // A null DebugEnvironment keeps the inspector choice; the string "0" selects Unity
                // and any other value, for example "1", selects DebugUnity.
                if (ObjectUtil.IsNotNull(param.DebugEnvironment))
                {
                    environmentSettings.environmentType = param.DebugEnvironment.Equals("0")
                        ? Settings.EnvironmentType.Unity
                        : Settings.EnvironmentType.DebugUnity;
                }
            }

            // Both enum values are handled and there is no default case, so an EnvironmentType
            // added later would bind no environment service here.
            switch (environmentSettings.environmentType)
            {
                case Settings.EnvironmentType.Unity:
                    InstallEnvironmentService();
                    break;
                
                case Settings.EnvironmentType.DebugUnity:
                    InstallDebugEnvironmentService();
                    break;
            }
        }

        private void InstallEnvironmentService()
        {
            // Training manager mode swaps in TMEnvironmentService from its own prefab; both
            // branches bind every interface of the component as one shared instance.
            if (SimMode.IsTrainingManagerMode())
            {
                Container
                    .BindInterfacesTo<TMEnvironmentService>()
                    .FromComponentInNewPrefab(tmManagerPrefab)
                    .AsSingle();
            }
            else
            {
                Container
                    .BindInterfacesTo<EnvironmentService>()
                    .FromComponentInNewPrefab(ManagerPrefab)
                    .AsSingle();
            }


            //Environment Components
            Container.Bind<IEnvironmentComponents>().To<EnvironmentComponents>().AsSingle();
            
            //EnvironmentBridge
            Container.Bind<IEnvironmentBridgeManager>().To<EnvironmentManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            // Several IEnvironmentBridgeManager bindings share this contract and are restricted to
            // IEnvironmentService consumers, so Zenject supplies them to the service together as a
            // list.
            Container.Bind<IEnvironmentBridgeManager>().To<EnviroSkyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();

            
            // The sky prefab depends on VR state; EnviroSkyMgr and EnviroSky are both taken from
            // the same chosen prefab and are visible only to EnviroSkyManager.
            if (!_globalVrService.IsVR())
            {
                Container.Bind<EnviroSkyMgr>().FromComponentInNewPrefab(environmentSettings._enviroSky).AsSingle().WhenInjectedInto<EnviroSkyManager>();
                Container.Bind<EnviroSky>().FromComponentInNewPrefab(environmentSettings._enviroSky).AsSingle().WhenInjectedInto<EnviroSkyManager>();
            }
            else
            {
                Container.Bind<EnviroSkyMgr>().FromComponentInNewPrefab(environmentSettings._enviroSkyVR).AsSingle().WhenInjectedInto<EnviroSkyManager>();
                Container.Bind<EnviroSky>().FromComponentInNewPrefab(environmentSettings._enviroSkyVR).AsSingle().WhenInjectedInto<EnviroSkyManager>();
            }
            
            Container.Bind<IEnvironmentBridgeManager>().To<PostProcessingManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            // AsSingle on both ShadowManager bindings, so the IShadowManager consumers (the tunnel
            // triggers) and the bridge list share the one instance that the service initializes.
            Container.Bind<IShadowManager>().To<ShadowManager>().AsSingle();
            Container.Bind<IEnvironmentBridgeManager>().To<ShadowManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            
            // The weather and surface managers are bound only on this full path; the debug path
            // gets none of them.
            BindManagers();
            
            // Overwrites the inspector flag with the product configuration entry before the
            // settings object is bound below.
            SMKMonoInstaller.Configuration.TryGetValue("Product_Has_DeformableSurface", out environmentSettings.hasDeformableSurface);
           
            Container.BindInstance(environmentSettings);
        }

        /// <summary>
        /// Binds one IModifiersManager per TModifiers value other than NONE, thirteen in all, each
        /// as a single instance seen only by IEnvironmentService consumers.
        /// </summary>
        private void BindManagers()
        {
            Container.Bind<IModifiersManager>().To<SunnyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();

            Container.Bind<IModifiersManager>().To<CloudyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();

           
            Container.Bind<IModifiersManager>().To<AquaplaningManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<DegradedAsphaltManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<FogManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            
            Container.Bind<IModifiersManager>().To<HailManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<IcyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<OilManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<RainyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<SnowManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<WindManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            
            //The Daytime Manager to be injected
            Container.Bind<IModifiersManager>().To<DaytimeManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            
            Container.Bind<IModifiersManager>().To<IcyAdherenceManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();

        }

        /// <summary>
        /// The debug path binds only DebugEnvironmentService and DebugEnvironmentComponents; no
        /// bridge managers, modifier managers or Settings instance are registered here.
        /// </summary>
        private void InstallDebugEnvironmentService()
        {
            Container
                .BindInterfacesTo<DebugEnvironmentService>()
                .FromComponentInNewPrefab(DebugManagerPrefab)
                .AsSingle();

            Container.Bind<IEnvironmentComponents>().To<DebugEnvironmentComponents>().AsSingle();
        }
     
        /// <summary>
        /// PhysicEnvironmentService is a single instance from its prefab, while GroundFactory,
        /// usable only inside that service, instantiates a fresh copy of the ground manager prefab
        /// on every Create call.
        /// </summary>
        private void InstallPhysicEnvironment()
        {
            Debug.Log("Installing PhysicEnvironmentService");
            Container
                .BindInterfacesTo<PhysicEnvironmentService>()
                .FromComponentInNewPrefab(environmentSettings.physicEnvironmentServicePrefab)
                .AsSingle();
            
            Container
                .BindFactory<ExtendedGroundMaterialManager, PhysicEnvironmentService.GroundFactory>()
                .FromComponentInNewPrefab(environmentSettings.extendedGroundManagerPrefab.gameObject)
                .WhenInjectedInto<PhysicEnvironmentService>();
        }
    }
}
