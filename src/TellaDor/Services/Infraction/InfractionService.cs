/*
 * Builds the set of infraction detectors active for an exercise, wires their events and keeps the
 * running score. InitializeInScene creates the detector container and picks detectors either from
 * the exercise's infraction list or from the vehicle, scenery and product filters. It then loads
 * points and registers for scene and vehicle events. When the orchestrator reports the load
 * complete, each chosen detector is subscribed, activated and initialized. Every event a detector
 * raises then deducts points, is recorded, and is sent over the network and to local subscribers.
 * Vehicle respawns hide the detectors and show them again two seconds after spawning ends, and
 * OnExerciseEndInScene unsubscribes and disposes them all.
 */
using TellaDor.Services.Network;
using TellaDor.Services.Network.Exceptions;
using TellaDor.Services.Network.Messages;
using UnityEngine.Networking;

namespace TellaDor.Services.Infraction
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Zenject;
    using TellaDor.Configuration;
    using TellaDor.Services.SceneryService;

    public class InfractionService : AbstractService, IInfractionService, ISceneService
    {
        [Inject]
        private VehicleDynamics.IVehicleService vehicleService;
         
        [Inject]
        private ISceneryService _sceneryService;
        [Inject]
        private IOrchestrator orchestrator;
        [Inject]
        private IConfiguration _configuration;
        [Inject]
        private IFactory<Infractions> _infractionFactory;
        [Inject]
        private INetworkMessageService _netMessage;
        [Inject]
        private ExerciseTimeManager _smkTime;
        [Inject]
        protected IContextService _contextService;
        [Inject]
        protected ICoroutineService _coroutineService;

        /// <summary>
        /// Container object created by the factory; its children are the candidate detectors.
        /// </summary>
        private Infractions infractions;
        /// <summary>
        /// Infraction entries from the exercise context. Null means free practice, where filters
        /// choose the detectors instead.
        /// </summary>
        private InfractionData[] exerciseInfractions;
        /// <summary>
        /// May hold a deferred LINQ query, so it is re-evaluated each time it is enumerated.
        /// </summary>
        private IEnumerable<IInfraction> _filteredInfractions;
        /// <summary>
        /// Started detectors keyed by id. It is filled only once loading completes, so earlier
        /// lookups find nothing.
        /// </summary>
        private Dictionary<InfractionId, IInfraction> _infractions = new Dictionary<InfractionId, IInfraction>();

        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;

        /// <inheritdoc />
        public int SecurityMaxPoints { get; set; }

        /// <inheritdoc />
        public int EfficiencyMaxPoints { get; set; }


        /// <inheritdoc />
        public int SecurityCurrentPoints { get; private set; }


        /// <inheritdoc />
        public int EfficiencyCurrentPoints { get; private set; }

        /// <summary>
        /// Raised after each scored infraction with the recorded event data.
        /// </summary>
        private event Action<InfractionEventData> OnAnyInfraction;

        /// <summary>
        /// Every scored infraction event of the exercise, in the order they happened.
        /// </summary>
        private readonly List<InfractionEventData> _infractionEventDataList = new List<InfractionEventData>();

        public List<InfractionEventData> GetInfractionList()
        {
            // A copy, so callers cannot change the stored list.
            return new List<InfractionEventData>(_infractionEventDataList);
        }
        /// <summary>
        /// Raised after each scored infraction with the remaining security and efficiency points.
        /// </summary>
        private event Action<InfractionPointsData> OnInfractionPoints;

        private InfractionNetMessage _infractionMessage;
        private InfractionPointsNetMessage _infractionPointsMessage;

        /// <summary>
        /// Stored here and returned to callers; nothing in this class uses it for scoring.
        /// </summary>
        private bool _displayInfractions;

        private int _securityErrorsCount;
        private int _efficiencyErrorsCount;

        /// <summary>
        /// Ids of the collision variants as three-digit zero-padded strings, the form compared
        /// against exercise entry ids; an id of 7 would read "007".
        /// </summary>
        string[] variantCollision = { ((int)InfractionId.AnimalCollision).ToString("000"),((int)InfractionId.TrafficVehicleCollision).ToString("000"), ((int)InfractionId.BikeCollision).ToString("000") , ((int)InfractionId.PedestrianCollision).ToString("000"), ((int)InfractionId.InstructorCollision).ToString("000") };

        public InfractionService(ServiceHelper serviceHelper) : base(serviceHelper)
        {
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second initialization reports a duplicate-service failure and leaves the existing
            // state untouched.
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, ServiceFailureCode.DuplicateServiceError, ServiceFailureReason.ApplicationError,
                                        string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }

            // The error counters restart for every exercise.
            _securityErrorsCount = 0;
            _efficiencyErrorsCount = 0;

            // The container must exist before filtering, because filtering searches its children.
            infractions = _infractionFactory.Create();
            infractions.Initialize();

            exerciseInfractions = _contextService.ExerciseInfractions;
            _filteredInfractions = GetFilteredInfractions();
            // Points overrides apply only to runs driven by an exercise list; in free practice
            // each detector keeps its own Points.
            if (exerciseInfractions != null) {
                AddedInfractionPointsToFilteredInfractions();
            } 


            _configuration.TryGetValue("Product_InfractionsNotification", out _displayInfractions);

            // Detectors are started only when the orchestrator finishes loading, not here.
            orchestrator.OnLoadComplete += StartInfractionService;
            vehicleService.OnStartSpawn += OnStartVehicleSpawned;
            vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;
            InitializeMaxPoints();
            
            // Answers max-point requests from other peers with the values set by
            // InitializeMaxPoints.
            _netMessage.RegisterServerMessageHandler(NetMessageType.INFRACTION_MAXPOINTS_REQUEST, OnInfractionMaxPointsRequested);
            NotifyIsReady();
        }

        private void InitializeMaxPoints()
        {
            // Both point strings must be present, otherwise the max and current points stay
            // unchanged. int.Parse throws on text that is not an integer.
            if (_contextService.ExercisePoints?.EfficiencyPoints == null || _contextService.ExercisePoints?.SecurityPoints == null)
            {
                return;
            }
            // Current points start equal to the maximum and are then lowered by OnInfraction.
            EfficiencyMaxPoints = EfficiencyCurrentPoints = int.Parse(_contextService.ExercisePoints.EfficiencyPoints);
            SecurityMaxPoints = SecurityCurrentPoints = int.Parse(_contextService.ExercisePoints.SecurityPoints);
        }

        private void AddedInfractionPointsToFilteredInfractions()
        {
            // Ids are compared as numbers, so an entry "007" matches id 7. Entries without Points
            // leave the detector's default, and when several entries match, the last one wins.
            foreach (var infraction in _filteredInfractions) {
                foreach (var exerciseInfraction in exerciseInfractions) {
                    if (exerciseInfraction.Points != null && int.Parse(exerciseInfraction.ID) == (int)infraction.infractionId) {
                        infraction.Points = int.Parse(exerciseInfraction.Points);
                    }
                }
            }
        }

        private void OnStartVehicleSpawned()
        {
            // Deactivating each started detector's gameObject stops its Update calls while the
            // vehicle respawns.
            foreach (var infraction in _infractions.Values)
            {
               if(infraction is InfractionMonobehaviour)
               {
                   ((infraction as InfractionMonobehaviour).gameObject).SetActive(false);
               }
            }
        }

        private void OnCompletedVehicleSpawned()
        {
            // Reactivation is deferred through a coroutine owned by this service, which
            // FinalizeInScene stops.
            _coroutineService.StartCoroutine(this, DelayCoroutiene());
        }

        private IEnumerator<float> DelayCoroutiene()
        {
            // Detectors stay hidden for two seconds after spawning completes before they are shown
            // again.
            yield return CoroutineUtils.WaitForSeconds(2f);
            foreach (var infraction in _infractions.Values)
            {
                if(infraction is InfractionMonobehaviour)
                {
                    ((infraction as InfractionMonobehaviour).gameObject).SetActive(true);
                }
            }
        }

        private void StartInfractionService()
        {
            // Unsubscribes first, so the list is built only once even if loading completes again.
            orchestrator.OnLoadComplete -= StartInfractionService;
            InitInfractionList();
        }

        public void FinalizeInScene()
        {
            // Empties the map and stops every coroutine this service owns, including a pending
            // reactivation.
            _infractions.Clear();
            _infractions = null;
            _coroutineService.StopAllCoroutines(this);
        }

        private void InitInfractionList()
        {
            foreach (IInfraction infraction in _filteredInfractions)
            {
                // Dictionary.Add throws if two detectors share an id, so the filtered set must
                // hold each id only once.
                infraction.OnInfraction += OnInfraction;
                _infractions.Add(infraction.infractionId, infraction);

                // Every filtered item comes from GetComponentsInChildren of
                // InfractionMonobehaviour, so this cast does not yield null.
                GameObject infractiongameobject = (infraction as InfractionMonobehaviour).gameObject;

                // The FSM injector is optional; detectors without one skip this step.
                infractiongameobject.GetComponent<FsmInjector>()?.InjectFsmActions();

                infractiongameobject.SetActive(true);

                // Init runs last, once the detector is subscribed, active and registered on the
                // container.
                infractions.InfractionsTypeCount++;
                infractions.AddInfractionEnabled(infraction.infractionId);
                infraction.Init();
            }
        }

        private IEnumerable<IInfraction> GetFilteredInfractions() 
        { 
            // The true argument includes inactive children, so detectors whose gameObject is
            // disabled are still candidates.
            InfractionMonobehaviour[] allInfractions = infractions.gameObject.GetComponentsInChildren<InfractionMonobehaviour>(true);
            if (exerciseInfractions != null)
            {
                // Keeps detectors whose id, formatted as three digits, appears among the exercise
                // entry ids.
                IEnumerable<IInfraction> filteredInfractions = allInfractions.Where(x => exerciseInfractions.Select(inf => inf.ID).Contains(((int)x.infractionId).ToString("000")));

                // If any collision variant is requested but the generic Collision is not, the
                // generic Collision detector is appended so it runs alongside the variants.
                if (exerciseInfractions.Any(inf => variantCollision.Contains(inf.ID))) { 
                    if (exerciseInfractions.All(inf => inf.ID != ((int)InfractionId.Collision).ToString("000"))) {
                        foreach (InfractionMonobehaviour allinfraction in allInfractions) {
                            if (((int)allinfraction.infractionId).ToString("D3") == ((int)InfractionId.Collision).ToString("D3")) {
                                filteredInfractions = filteredInfractions.Concat(new InfractionMonobehaviour[] { allinfraction });
                                break;
                            }
                        }
                    }
                }

                // Every candidate not selected is disposed. The deferred query is enumerated again
                // for each candidate.
                foreach (InfractionMonobehaviour infraction in allInfractions)
                {
                    if (filteredInfractions.All(x => x.infractionId != infraction.infractionId))
                    {
                        infraction.Dispose();
                    }
                }

                return filteredInfractions;
            }
            return GetFilteredInfractionsByFreePractice(allInfractions);
        }

        private IEnumerable<IInfraction> GetFilteredInfractionsByFreePractice(InfractionMonobehaviour[] allInfractions)
        {
            // Free practice merges the vehicle, scenery and product filters; a null or empty
            // filter contributes nothing.
            var vehicleInfractionFilter = vehicleService.StaticInfo.InfractionFilter;
            var sceneryInfractionFilter = _configuration.GetSetting<BasicScenerySetting>().InfractionFilter;
            var productInfractionFilter = Resources.Load<ScriptableObject> (_configuration.GetValue("Product_Infraction_Filter")) as InfractionFilter;

            // When no filter contributes any id, every detector is kept.
            if ((ObjectUtil.IsNull(vehicleInfractionFilter) || !vehicleInfractionFilter.ApplicableInfractions.Any())
                && (ObjectUtil.IsNull(sceneryInfractionFilter) || !sceneryInfractionFilter.ApplicableInfractions.Any()) 
                && (ObjectUtil.IsNull(productInfractionFilter) || !productInfractionFilter.ApplicableInfractions.Any()))
            {
                return allInfractions;
            }

            List<IInfraction> filteredInfractions = new List<IInfraction>();

            List<InfractionId> applicableInfractions = null;
            if (ObjectUtil.IsNotNull(vehicleInfractionFilter) && vehicleInfractionFilter.ApplicableInfractions.Any())
            {
                applicableInfractions = vehicleInfractionFilter.ApplicableInfractions;
            }

            if (ObjectUtil.IsNotNull(sceneryInfractionFilter) && sceneryInfractionFilter.ApplicableInfractions.Any())
            {
                // Concat with ToList builds a new list, so the filters' own lists are never
                // extended. Duplicate ids across filters do no harm.
                applicableInfractions = ObjectUtil.IsNotNull(applicableInfractions)
                    ? applicableInfractions.Concat(sceneryInfractionFilter.ApplicableInfractions).ToList()
                    : sceneryInfractionFilter.ApplicableInfractions;
            }
            if (ObjectUtil.IsNotNull(productInfractionFilter) && productInfractionFilter.ApplicableInfractions.Any())
            {
                applicableInfractions = ObjectUtil.IsNotNull(applicableInfractions)
                    ? applicableInfractions.Concat(productInfractionFilter.ApplicableInfractions).ToList()
                    : productInfractionFilter.ApplicableInfractions;
            }

            // No infraction filtered --> Disable all of them
            if (applicableInfractions == null)
            {
                return filteredInfractions; 
            }

            foreach (var infraction in allInfractions)
            {
                // Detectors outside the merged set are disposed, and the Contains check adds each
                // kept detector only once.
                if (!applicableInfractions.Contains(infraction.infractionId))
                {   
                    infraction.Dispose();
                }else if(!filteredInfractions.Contains(infraction))
                {
                    filteredInfractions.Add(infraction);
                }
            }

            return filteredInfractions;
        }

        private void OnInfraction(IInfraction obj)
        {
            InfractionEventData eventData = null;
            // Only Security and Efficiency infractions are scored. Any other category leaves
            // eventData null and returns below without recording or counting anything.
            if (obj.Category == Category.Security)
            {
                // The description comes from the results parameter whose key matches the category,
                // looked up by the three-digit id.
                eventData = new InfractionEventData(obj.infractionId, obj.Category, 
                    obj.EventCount,
                    _configuration.ResultsParametersDB.Parameters.Find(x => x.key.Equals("RESULTS_SECURITY_ERROR")).GetDescriptionById(((int)obj.infractionId).ToString("000")), 
                    _smkTime.GetCurrentTime(), obj.Points);
                _securityErrorsCount++;
                // Points are subtracted without a lower bound: 100 security points minus an
                // infraction worth 5 leaves 95, and further deductions can go below zero.
                SecurityCurrentPoints -= obj.Points;
            }
            else if (obj.Category == Category.Efficiency)
            {
                eventData = new InfractionEventData(obj.infractionId, obj.Category, 
                    obj.EventCount,
                    _configuration.ResultsParametersDB.Parameters.Find(x => x.key.Equals("RESULTS_EFFICIENCY_ERROR")).GetDescriptionById(((int)obj.infractionId).ToString("000")), 
                    _smkTime.GetCurrentTime(), obj.Points);
                _efficiencyErrorsCount++;
                EfficiencyCurrentPoints -= obj.Points;
            }

            if (ObjectUtil.IsNull(eventData))
            {
                return;
            }

            _infractionEventDataList.Add(eventData);

            // One message instance is created on first use and reused for every later infraction.
            if (ObjectUtil.IsNull(_infractionMessage))
            {
                _infractionMessage = new InfractionNetMessage();
            }

            _infractionMessage.AddData((int) eventData.Id, (int) eventData.Category, eventData.LocutionKey, 
                                       eventData.Time, eventData.Points);

            // Network peers are notified first and local subscribers after, with the points
            // message following the event message.
            _netMessage.ServerSendMessageToOthers(NetMessageType.INFRACTION_EVENT, _infractionMessage);
            if (ObjectUtil.IsNull(_infractionPointsMessage))
            {
                _infractionPointsMessage = new InfractionPointsNetMessage();
            }

            // Carries the remaining points after this deduction.
            _infractionPointsMessage.AddData(SecurityCurrentPoints, EfficiencyCurrentPoints);
            _netMessage.ServerSendMessageToOthers(NetMessageType.INFRACTION_POINTS_EVENT, _infractionPointsMessage);

            OnAnyInfraction?.Invoke(eventData);
            OnInfractionPoints?.Invoke(new InfractionPointsData(SecurityCurrentPoints, EfficiencyCurrentPoints));

        }

        private void NotifyIsReady()
        {
            // The flag is set before OnServiceReady is raised, so handlers see the service as
            // ready.
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        /// <summary>
        /// Any category other than Security returns the efficiency count.
        /// </summary>
        public int Count(Category category)
        {
            if (category == Category.Security)
            {
                return _securityErrorsCount;
            }

            return _efficiencyErrorsCount;
        }

        public int Count(InfractionId id)
        {
            // Throws KeyNotFoundException for an id that was never started, because the dictionary
            // indexer is used.
            return _infractions[id].EventCount;
        }

        public void SubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            OnAnyInfraction += callback;
        }

        public void UnSubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            OnAnyInfraction -= callback;
        }

        /// <inheritdoc />
        public void SubscribeInfractionPoints(Action<InfractionPointsData> onInfractionPoints)
        {
            OnInfractionPoints += onInfractionPoints;
        }

        /// <inheritdoc />
        public void UnSubscribeInfractionPoints(Action<InfractionPointsData> onInfractionPoints)
        {
            OnInfractionPoints -= onInfractionPoints;
        }

        public void OnExerciseEndInScene() {
            
            // Unsubscribing first means any event raised during disposal is not scored.
            foreach (var infraction in _infractions)
            {
                infraction.Value.OnInfraction -= OnInfraction;
            }

            // Disposes every child detector, including those dropped by filtering, not only the
            // started ones.
            var monos = infractions.gameObject.GetComponentsInChildren<InfractionMonobehaviour>(true);
            foreach (InfractionMonobehaviour monobehaviour in monos)
            {
                monobehaviour.gameObject.SetActive(false);
                monobehaviour.Dispose();
            }

            // The service reads as not ready after the exercise, and the vehicle spawn handlers
            // are removed as well.
            IsServiceReady = false;
            vehicleService.OnStartSpawn -= OnStartVehicleSpawned;
            vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;
        }

        public void SetDisplayInfractions(bool display) { 
            _displayInfractions = display;
        }

        public bool GetDisplayInfractions() {
            return _displayInfractions;
        }

        private void OnInfractionMaxPointsRequested(NetworkMessage message)
        {
            // Replies with the maximum points, not the current ones.
            var m = new InfractionPointsNetMessage(SecurityMaxPoints, EfficiencyMaxPoints);
            _netMessage.ServerSendMessageToOthers(NetMessageType.INFRACTION_MAXPOINTS_RESPONSE, m);
        }
    }
}
