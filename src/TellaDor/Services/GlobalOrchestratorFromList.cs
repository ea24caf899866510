/*
 * Starts the program's global services one at a time, in an injected order of interface types, and
 * reports progress, failure and completion through events. Initialize first maps each injected
 * service to an interface it implements that appears in that order. It then starts the service for
 * the first type. Each service's ready event advances serviceIndex and starts the next service, so
 * the chain runs through event callbacks rather than a loop, and a failure event ends it. When the
 * GUI service reports ready, a loading screen opens with this orchestrator as its data, so the
 * screen can follow the progress events.
 */
using System;
using System.Collections.Generic;
using TellaDor.Exceptions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TellaDor.Services
{
    public class GlobalOrchestratorFromList
    {

        [Zenject.Inject(Id = "globalInitializationOrder")]
        private List<Type> initializationOrder;
        [Zenject.Inject]
        private List<IGlobalService> globalServices;
        [Zenject.Inject]
        private FsmFactory fsmFactory;
        
        [Zenject.Inject]
        private IGUIService _guiService;
        [Zenject.Inject]
        private IErrorHandler errorHandler;

        /// <summary>
        /// Prefixed to every log line of this class.
        /// </summary>
        private readonly string logTag = typeof(GlobalOrchestratorFromList).ToString().RemoveNamespaceFromClassName();

        /// <summary>
        /// Types whose ready event has already been handled; a repeated ready event from the same
        /// type is ignored so it cannot advance serviceIndex twice.
        /// </summary>
        private List<Type> alreadyInitializedServices = new List<Type>();

        /// <summary>
        /// Position in initializationOrder of the service now being started; StartSimulator resets
        /// it to 0.
        /// </summary>
        private int serviceIndex;


        /// <summary>
        /// Maps an interface type from initializationOrder to the one service that claimed it in
        /// MapInterfacesToServices.
        /// </summary>
        private Dictionary<Type, IGlobalService> map = new Dictionary<Type, IGlobalService>();


        public event Action OnInitializationComplete;
        public event LoadProgress OnLoadProgress;
        public event LoadComplete OnLoadComplete;

        public event LoadFailed OnLoadFailed;

        public bool AreServiceInitialized { get; private set; }

        /// <summary>
        /// Runs once: it unsubscribes itself before opening the screen, so later ready events from
        /// the GUI service do not open the screen again.
        /// </summary>
        void SetLoadingScreen(IService service)
        {
            _guiService.OnServiceReady -= SetLoadingScreen;

            var data = ScriptableObject.CreateInstance<GlobalOrchestratorScreenData>();
            data.GlobalOrchestrator = this;
            _guiService.ChangeScreen("LoadingSimulatorScreen", data);
        }

        public void Initialize()
        {
            // Subscribed before mapping and starting, so a ready event that the GUI service raises
            // while the chain runs still opens the loading screen.
            _guiService.OnServiceReady += SetLoadingScreen;
            MapInterfacesToServices();
            InitializeGlobalServices();
        }

        void MapInterfacesToServices()
        {
           
            Debug.Log(logTag + " Mapping Interfaces with services");
            for (int i = 0; i < globalServices.Count; i++)
            {
                Type[] interfaces = globalServices[i].GetType().GetInterfaces();
                bool found = false;
                // The search stops at the first interface that is in the order and not yet mapped.
                // An interface already claimed by an earlier service is skipped and the search
                // goes on. A service with no such interface stays out of the map and is never
                // started.
                for (int x = 0; x < interfaces.Length && !found; x++)
                    if (initializationOrder.Contains(interfaces[x]))
                    {
                        if (!map.ContainsKey(interfaces[x]))
                        {
                            MapInterfaceToService(interfaces[x], globalServices[i]);
                            found = true;
                        }
                    }
            }
        }

        void MapInterfaceToService(Type interfaceService, IGlobalService service)
        {
            map.Add(interfaceService, service);
            string output = string.Format("{0} -> {1}", interfaceService.ToString().RemoveNamespaceFromClassName(),
                service.ToString().RemoveNamespaceFromClassName());
            Debug.Log(logTag + output);
        }

        void InitializeGlobalServices()
        {
            Debug.Log(logTag + "Initializing Global Services");
            // The first progress value is 1 / count, for example 0.25 with four types, and it is
            // reported before any service is ready.
            if(OnLoadProgress != null)
                OnLoadProgress("", 1f / initializationOrder.Count);
            IGlobalService service;

            if (map.TryGetValue(initializationOrder[serviceIndex], out service))
            {
                
                // The handlers are attached before GlobalInitialization, so a service that reports
                // ready or failed synchronously inside that call is still seen; the next service
                // is then started from within that handler.
                service.OnServiceReady += HandleOnGlobalServiceInitialized;
                service.OnServiceFailed += HandleOnGlobalServiceInitializationFailed;
                Debug.Log(logTag + "Trying to initialize " + service.ServiceName.RemoveNamespaceFromClassName());
                service.GlobalInitialization();
            }
        }


        void HandleOnGlobalServiceInitialized(IService service)
        {
            Debug.Log(logTag + service.ServiceName.RemoveNamespaceFromClassName() + " is ready");
            service.OnServiceReady -= HandleOnGlobalServiceInitialized;
            service.OnServiceFailed -= HandleOnGlobalServiceInitializationFailed;

            if (alreadyInitializedServices.Contains(service.GetType()))
            {
                return;
            }

            alreadyInitializedServices.Add(service.GetType());

            // Example: with four types, the first ready event moves the index to 1 and reports
            // progress (1 + 1) / 4 = 0.5 under the name of the service that just finished.
            serviceIndex++;

            if (serviceIndex < initializationOrder.Count)
            {
                IGlobalService s2Initialize;
                if (map.TryGetValue(initializationOrder[serviceIndex], out s2Initialize))
                {
                    if(OnLoadProgress != null)
                        OnLoadProgress(service.ServiceName, (serviceIndex + 1f) / initializationOrder.Count);
                        s2Initialize.OnServiceReady += HandleOnGlobalServiceInitialized;
                        s2Initialize.OnServiceFailed += HandleOnGlobalServiceInitializationFailed;
                        s2Initialize.GlobalInitialization();      
                }
                else
                {
                    // A type in the order with no mapped service ends the chain with error group
                    // 30, code 5, which goes to both the error handler and OnLoadFailed.
                    var reason = "Service [" + initializationOrder[serviceIndex] + "] is not set in the map";
                    errorHandler.RaiseError(30, 5, reason);
                    if (OnLoadFailed != null)
                        OnLoadFailed(30, 5, reason);
                }
            }
            else
            {
                // Every type in the order has reported ready.
                StartSimulator();
            }
        }

        /// <summary>
        /// Forwards the service's error unchanged. serviceIndex does not move and no further
        /// service is started, so the chain stops here while both handlers stay attached to the
        /// failed service.
        /// </summary>
        void HandleOnGlobalServiceInitializationFailed(IService service, int groupError, int errorCode, string reason)
        {
            errorHandler.RaiseError(groupError, errorCode, reason);
            if (OnLoadFailed != null)
                OnLoadFailed(groupError, errorCode, reason);
        }

        void StartSimulator()
        {
            Debug.Log(logTag + "---- Starting Simulation");
            // The flag is set before OnInitializationComplete is raised, so subscribers already
            // read it as true.
            AreServiceInitialized = true;
            serviceIndex = 0;
            if (OnInitializationComplete != null)
                OnInitializationComplete();
        }


        [Obsolete]
        public event Action OnBackFromSimulationEvent;

        [Obsolete]
        public void OnBackFromSimulation()
        {
            if(ObjectUtil.IsNotNull(OnBackFromSimulationEvent))
                OnBackFromSimulationEvent();
        }


        [Obsolete]
        public event Action OnGoToSimulationEvent;

        /// <summary>
        /// Raises OnGoToSimulationEvent after an ObjectUtil.IsNotNull check on it; nothing else
        /// happens here.
        /// </summary>
        [Obsolete]
        public void OnGoToSimulation()
        {
            if(ObjectUtil.IsNotNull(OnGoToSimulationEvent))
                OnGoToSimulationEvent();
        }
    }
}
