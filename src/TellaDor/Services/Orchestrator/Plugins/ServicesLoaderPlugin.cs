/*
 * Initializes scene services one after another in the order of the injected initializationOrder
 * list. Each service is mapped under every listed interface it implements. InitNextService
 * advances the index, subscribes to the service's ready and failed events and calls
 * InitializeInScene with the exercise configuration. The ready handler unsubscribes and, after
 * DoDelay, continues until the list ends. Finalization walks the list in reverse, and Reboot
 * restarts rebootable services in list order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TellaDor.HUD;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class ServicesLoaderPlugin : BaseOrchestratorPlugin, IServicesLoaderPlugin, IRebootable
    {
        private const string LOG_CAT = "SMKServicesLoader";

        private Dictionary<System.Type, ISceneService> servicesMap = new Dictionary<System.Type, ISceneService>();
        /// <summary>
        /// Starts at -1 because InitNextService pre-increments it, so the first call uses entry 0.
        /// </summary>
        private int currentLoadingServiceIndex = -1;


        [Inject] private List<ISceneService> sceneServices;
        [Inject] private IExerciseConfigurationPlugin configurationPlugin;
        [Inject(Id = "initializationOrder")]
        private List<System.Type> initializationOrder;

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);

            LoadServicesMap(sceneServices);

            InitNextService();
        }

        private void LoadServicesMap(List<ISceneService> sceneServices)
        {
            foreach (ISceneService serviceToLoad in sceneServices)
            {
                foreach (System.Type interfaceType in serviceToLoad.GetType().GetInterfaces())
                {
                    // The first service found for an interface keeps it, and later services with
                    // the same interface are ignored. One service can be mapped under several
                    // interfaces.
                    if (initializationOrder.Contains(interfaceType) && !servicesMap.ContainsKey(interfaceType))
                    {
                        Log("Map [" + interfaceType + "] -> [" + serviceToLoad + "]");
                        servicesMap.Add(interfaceType, serviceToLoad);
                    }
                }
            }
        }

        private void InitNextService()
        {
            ISceneService serviceToLoad;
            if (servicesMap.TryGetValue(initializationOrder[++currentLoadingServiceIndex], out serviceToLoad)
                && serviceToLoad != null)
            {
                PrintProgress(serviceToLoad.GetType().ToString());
                serviceToLoad.OnServiceReady += OnServiceReady;
                serviceToLoad.OnServiceFailed += OnServiceFailed;
                serviceToLoad.InitializeInScene(configurationPlugin.ExerciseConfiguration);
            }
            else
            {
                // Either a missing entry or a null mapped service ends the whole step through
                // Failed, and no later service is started.
                string reason = (serviceToLoad == null)
                    ? $"Service {currentLoadingServiceIndex} is null"
                    : $"Service [{initializationOrder[currentLoadingServiceIndex]}] not found";
                Failed(Error.SystemError, reason);
            }
        }

        private void OnServiceReady(IService service)
        {
            this.Log(string.Format("Service:[{0}] initialization completed in Scene ({1}/{2})",
                service.GetType(), currentLoadingServiceIndex+1, servicesMap.Count));
            // Unsubscribing here means a service that signals ready again cannot advance the index
            // a second time.
            service.OnServiceReady -= OnServiceReady;
            service.OnServiceFailed -= OnServiceFailed;

            DoDelay("Loaded: " + service.GetType(), ContinueInitialization);
        }

        private void ContinueInitialization()
        {
            if (Finished())
            {
                Initialized();
            }
            else
            {
                InitNextService();
            }
        }

        /// <summary>
        /// Unsubscribes so the failed service cannot later trigger ContinueInitialization.
        /// </summary>
        private void OnServiceFailed(IService service, int groupcode, int errorcode, string reason)
        {
            service.OnServiceReady -= OnServiceReady;
            service.OnServiceFailed -= OnServiceFailed;
            Failed(Error.SystemError, reason);
        }

        private bool Finished()
        {
            // Example: with three types, once the service at index 2 is ready, 2 + 1 >= 3 holds
            // and Initialized is called.
            return currentLoadingServiceIndex + 1 >= initializationOrder.Count;
        }

        public override void Dispose()
        {
            // The map and the list become null, so FinalizeInScene, FinalizeInExercise and Reboot
            // must run before Dispose.
            servicesMap.Clear();
            servicesMap = null;
            sceneServices.Clear();
            sceneServices = null;
            Disposed();
        }

        public void FinalizeInScene()
        {
            ISceneService serviceToFinalize;
            // Walks the order backwards, so services are finalized in reverse of their
            // initialization; types with no mapped service are skipped.
            for (int i = initializationOrder.Count - 1; i >= 0; i--)
            {
                if (servicesMap.TryGetValue(initializationOrder[i], out serviceToFinalize))
                {
                    Debug.Log("SMKServicesLoaderGo to FinalizeInScene: " + serviceToFinalize.ServiceName + "( " + i +
                              " )");
                    serviceToFinalize.FinalizeInScene();
                }
            }
        }

        public void FinalizeInExercise()
        {
            ISceneService serviceToFinalize;
            // Same reverse walk as FinalizeInScene, calling OnExerciseEndInScene instead.
            for (int i = initializationOrder.Count - 1; i >= 0; i--)
            {
                if (servicesMap.TryGetValue(initializationOrder[i], out serviceToFinalize))
                {
                    serviceToFinalize.OnExerciseEndInScene();
                }
            }
        }

        /// <summary>
        /// Yields the Reboot enumerator of each rebootable mapped service in turn, sorted by key
        /// with a ComparerBySortedArray built from initializationOrder. A service mapped under two
        /// keys appears twice.
        /// </summary>
        public IEnumerator Reboot()
        {
            var rebootables =
                servicesMap.Where(element => initializationOrder.Contains(element.Key))
                    .Where(element => element.Value is IRebootable)
                    .OrderBy(element => element.Key, new ComparerBySortedArray<System.Type>(initializationOrder))
                    .Select(element => element.Value as IRebootable);

            foreach (IRebootable rebootable in rebootables)
            {
                yield return rebootable.Reboot();
            }
        }
    }
}
