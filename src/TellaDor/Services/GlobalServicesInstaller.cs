namespace TellaDor.Services
{
        using TellaDor.Configuration;
    using UnityEngine;

    /// <summary>
    /// Standard installer for any simulator mode inheriting from <see cref="JALTALORMonoInstaller"/>
    /// </summary>
    public class GlobalServicesInstaller :  JALTALORMonoInstaller
    {

        /// <summary>
        /// Overwritten with Bundle by InstallAssetLoader on every InstallBindings, so the value set
        /// on the component never changes which loader is bound.
        /// </summary>
        public LoadFromSource loadAssetsFrom = LoadFromSource.Bundle;

        /// <summary>
        /// Kept for the scene setup; InstallBindings binds no service from this object.
        /// </summary>
        public GameObject inputSystem;

        // Parent game object for all the coroutines for services
        public GameObject coroutineService;

        /// <summary>
        /// Prefab the ProductService component is taken from; it is instantiated once, since the
        /// binding is AsSingle.
        /// </summary>
        public GameObject productService;

        /// <summary>
        /// Prefab containing the asset loader for the Bundles
        /// </summary>
        public GameObject assetBundleService;

        /// <summary>
        /// Kept for the scene setup; InstallAssetLoader only binds the bundle loader, so this
        /// prefab is not instantiated here.
        /// </summary>
        public GameObject assetProjectService;

        /// <summary>
        /// Prefab containing the audio service global
        /// </summary>
        public GameObject globalAudioService;

        /// <summary>
        /// Prefab containing the machinery audio service global
        /// </summary>
        public GameObject machineryGlobalAudioService;

        /// <summary>
        /// Game object containing the global camera service.
        /// </summary>
        public GameObject globalCameraService;

        /// <summary>
        /// Only one initialization order list is bound, chosen by the first mode check that passes.
        /// If no mode matches, GlobalOrchestratorFromList gets no list under the
        /// "globalInitializationOrder" id.
        /// </summary>
        public override void InstallBindings()
        {

            // Logs once per run of InstallBindings, before anything is bound.
            Debug.Log("Global Services Installer  Installing GlobalPriorityInstaller");

            //////////////////////////////////////////
            /// Orquestation
            ////////////////////////////////////////
            if (SimMode.IsSimulationMode())
            {
                // The id and the WhenInjectedInto condition together limit this list to
                // GlobalOrchestratorFromList. Other consumers asking for a List of Type do not
                // receive it.
                Container.BindInstance(ServicesInitializationList.GlobalInitializationOrder).WithId("globalInitializationOrder").WhenInjectedInto<GlobalOrchestratorFromList>();
            }
            else if (SimMode.IsInstructorMode())
            {
                // The instructor station uses the network order, which leaves out
                // IGlobalVRService.
                Container.BindInstance(ServicesInitializationList.GlobalNetworkInitializationOrder).WithId("globalInitializationOrder").WhenInjectedInto<GlobalOrchestratorFromList>();
            }
            else if (SimMode.IsTrainingManagerMode())
            {
                // The training-course editor order ends with ITrainingManagerEditorGlobalService
                // instead of the global training manager service.
                Container.BindInstance(ServicesInitializationList.GlobalTrainingManagerInitializationOrder).WithId("globalInitializationOrder").WhenInjectedInto<GlobalOrchestratorFromList>();
            }
            else if (SimMode.IsReplayMode())
            {
                // Replay starts a shorter set of services, with no hardware, network or
                // fingerprint services.
                Container.BindInstance(ServicesInitializationList.GlobalReplayInitializationOrder).WithId("globalInitializationOrder").WhenInjectedInto<GlobalOrchestratorFromList>();
            }
            


            //////////////////////////////////////////
            /// Error handler
            ////////////////////////////////////////

            Container.Bind<Exceptions.ErrorResolver>().AsSingle();
            // ErrorHandler is reached only through IErrorHandler. ErrorResolver above is bound to
            // its concrete type.
            Container.Bind<Exceptions.IErrorHandler>().To<Exceptions.ErrorHandler>().AsSingle();


            //////////////////////////////////////////
            /// Services as .NET libraries
            ////////////////////////////////////////
            // Simulator Fleet


            Container.BindInterfacesTo<SimFleetService>().AsSingle();
            // BindInterfacesTo exposes the service under every interface it implements, so it can
            // be resolved as IFingerprintService.
            Container.BindInterfacesTo<NitgenFingerprintService>().AsSingle();

            //interoperability service with legay pro
            Container.BindInterfacesTo<LegacyProInteropService>().AsSingle();


            //////////////////////////////////////////
            /// Processes in Coroutines executed independently in every Update
            ////////////////////////////////////////
            // Coroutinas
            Container.BindInterfacesTo<CoroutineService>()
                .FromComponentInNewPrefab(this.coroutineService).AsSingle();

            //////////////////////////////////////////
            /// Variable and State
            ////////////////////////////////////////
            // Variables shared between services
            Container.BindInterfacesTo<ContextService>().AsSingle();


            // Left false when the key is missing, so the else branch runs.
            bool playSoundsOnSpeak;
            // The machinery audio service is used only when the key exists and is true. A missing
            // key, or a false value, falls back to the standard global audio service.
            if (Configuration.TryGetValue(key: "Product_Mute_Sounds_On_Speak", out playSoundsOnSpeak) && playSoundsOnSpeak)
            {
                // Both branches bind through BindInterfacesTo, so consumers resolve the same
                // interface whichever class is chosen.
                Container.BindInterfacesTo<Audio.MachineryGlobalAudioService>().FromComponentInNewPrefab(this.machineryGlobalAudioService).AsSingle();
            }
            else
            {
                // The same prefab-instantiating binding as above, using the standard audio prefab.
                Container.BindInterfacesTo<Audio.GlobalAudioService>().FromComponentInNewPrefab(this.globalAudioService).AsSingle();
            }

            ///////////////////// HARDWARE SERVICE /////////
            if (SimMode.IsSimulationMode())
            {
                // Only simulation mode binds the real hardware service. Instructor, replay and
                // editor modes all get PIHardwareService.
                Container.BindInterfacesTo<HardwareService.HardwareService>().AsSingle();
            }
            else
            {
                // The replay and editor orders do not list IHardwareService, so this binding
                // exists there but is not started by the orchestrator.
                Container.BindInterfacesTo<HardwareService.PIHardwareService>().AsSingle();
            }

             ////////////////////// Telemetry /////////

            Container.BindInterfacesTo<Telemetry.GlobalTelemetryService>()
               .AsSingle();

            /////////////     GlobalCameraService
            Container.BindInterfacesTo<GlobalCameraService>()
                .FromComponentInNewPrefab(this.globalCameraService).AsSingle();


            /////////////     GlobalVrService
            Container.BindInterfacesTo<VR.GlobalVRService>()
                .AsSingle();

            /////////////////   ProductService (Vehicles, Machines, Agips)
            Container.BindInterfacesTo<ProductService.ProductService>()
                .FromComponentInNewPrefab(this.productService).AsSingle();

            ////////////////// PerformanceService
            Container.BindInterfacesTo<PerformanceService.PerformanceService>().AsSingle();

            // Asset loader


            InstallAssetLoader();
 
        }



        /// <summary>
        /// Configures which asset loader (editor/bundle) will be used to load the assets.
        /// </summary>
        private void InstallAssetLoader()
        {

            // Forces the bundle loader whatever value the inspector holds, so the check below
            // always passes.
            loadAssetsFrom = LoadFromSource.Bundle;

            // No other source value has a branch. Any other value would leave no asset loader
            // bound.
            if (loadAssetsFrom == LoadFromSource.Bundle)
            {
                // The loader component is taken from the assetBundleService prefab, so that prefab
                // must be set on this installer.
                Container.BindInterfacesTo<AssetBundleService>()
                    .FromComponentInNewPrefab(this.assetBundleService).AsSingle();
            }
        }
    }
}
