/*
 * Guides the user vehicle along its route and runs the scripted traffic routes during a training
 * exercise. The step manager adds RouteTMStep when the exercise has a user-vehicle route with
 * points or any traffic routes. InitializeInScene builds an InstructionsManager and an
 * OutOfRouteManager for the user route, and a TrafficRouteManager for the traffic routes. Each
 * frame, unless the vehicle service reports a spawn in progress, the out-of-route check runs and
 * then the turn instructions. Traffic routes are played and stopped by name through the public
 * PlayTrafficRoute and StopTrafficRoute, and FinalizeInScene unsubscribes the instructions and
 * removes every traffic vehicle.
 */
using RouteCreator;
using System.Collections.Generic;
using System.Linq;
using TrainingManager;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Announces the user route turn by turn. It keeps the index of the next route point that has a
    /// direction. When the vehicle comes within INTERSECTION_DISTANCE of that point, it shows and
    /// speaks the localized text for the point's direction and then moves the index on. A completed
    /// vehicle spawn restarts it from the beginning of the route.
    /// </summary>
    public class InstructionsManager
    {
        readonly Route route;
        readonly IVehicleService vehicleService;
        readonly IVehicleTransform vehicleTransform;
        Services.Locutions.IGlobalLocutionService locutionService;
        IGUIService guiService;
        ILocalizationService localizationService;

        /// <summary>
        /// Radius around a route point at which its instruction is given, in the units returned by
        /// Vector3.Distance.
        /// </summary>
        const float INTERSECTION_DISTANCE = 30f;
        /// <summary>
        /// Index into route of the point announced next. It is -1 only inside Reset, and reaches
        /// route.Count once the final point has been announced.
        /// </summary>
        int nextIntersectionIndex;
        /// <summary>
        /// None and Straight share one id, so the final point, whose direction may be None, gets
        /// the same text as going straight.
        /// </summary>
        Dictionary<RoutePoint.Direction, string> locutionId;

        public InstructionsManager(Route route, IVehicleService vehicleService, IVehicleTransform vehicleTransform, Services.Locutions.IGlobalLocutionService locutionService, IGUIService guiService, ILocalizationService localizationService)
        {
            this.route = route;
            this.vehicleService = vehicleService;
            this.vehicleTransform = vehicleTransform;
            this.locutionService = locutionService;
            this.guiService = guiService;
            this.localizationService = localizationService;

            // The event keeps a reference to this manager until Finish removes the handler.
            vehicleService.OnCompletedSpawn += SpawnHandler;

            locutionId = new Dictionary<RoutePoint.Direction, string>() {
                { RoutePoint.Direction.None,  "locution_1611" },
                { RoutePoint.Direction.Right,  "locution_1610" },
                { RoutePoint.Direction.Left,  "locution_1609" },
                { RoutePoint.Direction.Straight,  "locution_1611" }
            };

            // Reset speaks the opening instruction at once, so building the manager already puts a
            // message on screen.
            Reset();
        }
        /// <summary>
        /// After a respawn the instructions start over from the first point instead of carrying on
        /// from where they were.
        /// </summary>
        void SpawnHandler() => Reset();
         

        void Reset()
        {
            // Starting at -1 makes SerchNextIntersection begin its search at index 0.
            nextIntersectionIndex = -1;
            //route always starts with the "straight ahead" point.
            Speak(RoutePoint.Direction.Straight);
            SerchNextIntersection();
        }

        public void Update()
        {
            // Nothing is checked while the vehicle has no transform.
            if (vehicleTransform.Transform != null)
            {
                // Once the last intersection has been passed, the index moves to the final route
                // point, and past the end once that point has been reached.
                if (nextIntersectionIndex >= route.Count)
                {
                    return;
                }
                RoutePoint nextRoutePoint = route[nextIntersectionIndex];
                // Only the point at nextIntersectionIndex is tested, so points are announced
                // strictly in route order, even when the vehicle comes near a later one first.
                if (Vector3.Distance(vehicleTransform.Position, nextRoutePoint.position) < INTERSECTION_DISTANCE)
                {
                    // Speaking comes before the search, so the text matches the point just
                    // reached, and moving the index afterwards means each point is announced once.
                    Speak(nextRoutePoint.direction);
                    SerchNextIntersection();
                }
            }
        } 

        /// <summary>
        /// Moves the index to the next point after the current one with a direction other than
        /// None. When none remains, it is left on the last point of the route, for example Count 5
        /// gives index 4; if it was already there, it moves to Count.
        /// </summary>
        void SerchNextIntersection()
        {
            int i = nextIntersectionIndex + 1;
            for (; i < route.Count; i++)
            {
                if (route[i].direction != RoutePoint.Direction.None)
                {
                    nextIntersectionIndex = i;
                    return;
                }
            }
            // The loop leaves i at route.Count, so i - 1 is the last index, and comparing it with
            // the old index tells whether the last point has already been announced. With an empty
            // route, i - 1 is -1 like the old index, so the index becomes 0 and Update does
            // nothing.
            nextIntersectionIndex = (i - 1 == nextIntersectionIndex) ? route.Count : i - 1;
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for any direction missing from
        /// locutionId.
        /// </summary>
        void Speak(RoutePoint.Direction direction) => PlayAndShowMessage(locutionId[direction]);

        void PlayAndShowMessage(string id)
        {
            string text = localizationService.Get(id);
            guiService.HideMessage();
            guiService.ShowMessage(text);
            // The speech service receives the localized text, not the id.
            locutionService.Speak(text); 
        }
        /// <summary>
        /// Must be called when the step ends. It only removes the handler and leaves the route
        /// index as it is.
        /// </summary>
        public void Finish() => vehicleService.OnCompletedSpawn -= SpawnHandler;
    }

    /// <summary>
    /// Respawns the user vehicle at the exercise's first spawn point after it leaves the route.
    /// Each frame the distance to the nearest route point feeds a FilteredSignalEdge as a true or
    /// false value. A high pulse from the filter starts a coroutine that shows a message, waits
    /// MAX_TIME seconds, requests the spawn and resets the filter.
    /// </summary>
    public class OutOfRouteManager
    {
        const float MAX_DISTANCE = 10.0f;
        const float MAX_TIME = 3.0f;

        readonly NNRoute nnRoute;
        readonly FilteredSignalEdge signalFilter;
        readonly TMSpawnPoint spawnPoint;
        readonly IVehicleSpawnerService vehicleSpawner;
        readonly IVehicleTransform vehicleTransform;
        readonly IGUIService guiService;
        readonly ILocalizationService localizationService;
        readonly ICoroutineService coroutineService;

        public OutOfRouteManager(Route route, IVehicleTransform vehicleTransform, IVehicleSpawnerService vehicleSpawner, TmExercise exercise, IGUIService guiService, ILocalizationService localizationService, ICoroutineService coroutineService)
        {
            nnRoute = new NNRoute(route);
            this.vehicleTransform = vehicleTransform;
            this.vehicleSpawner = vehicleSpawner;
            // Every respawn uses this first spawn point.
            spawnPoint = exercise.SpawnPoints[0];
            signalFilter = new FilteredSignalEdge(MAX_TIME, 0.1f);
            this.coroutineService = coroutineService;
            this.guiService = guiService;
            this.localizationService = localizationService;
        }

        public void Update()
        {
            if (vehicleTransform.Transform != null)
            {
                // FindNearest updates nnRoute and Distance is read from it afterwards, so these
                // two calls must stay in this order.
                nnRoute.FindNearest(vehicleTransform.Position);

                float distance = nnRoute.Distance;

                // The input is true while the vehicle is more than MAX_DISTANCE from the route as
                // nnRoute measures it.
                signalFilter.Update(distance > MAX_DISTANCE);

                if (signalFilter.HighPulse)
                {
                    // Each high pulse starts its own coroutine, and the filter is reset only at
                    // the end of that coroutine, after the wait.
                    coroutineService.StartCoroutine(this, OutOfRouteRespawn());
                }
            }
        }
        private const string RESPAWN_TEST = "locution_1653";
        IEnumerator<float> OutOfRouteRespawn()
        {
            PlayAndShowMessage();
            // The message stays on screen for MAX_TIME seconds before the vehicle is moved.
            yield return CoroutineUtils.WaitForSeconds(MAX_TIME);
            vehicleSpawner.RequestSpawnAt(spawnPoint.Position, Quaternion.Euler(spawnPoint.Angle));
            signalFilter.Reset();
        }

        /// <summary>
        /// Unlike InstructionsManager, this message is only shown, not spoken.
        /// </summary>
        void PlayAndShowMessage()
        {  
            string text = localizationService.Get(RESPAWN_TEST);
            guiService.HideMessage();
            guiService.ShowMessage(text);
        }
    }
     
    public class RouteTMStep : BaseTrainingManagerStep
    {
        /// <summary>
        /// Zenject fills these fields through the step manager's container.Inject call, which runs
        /// before InitializeInScene, so they are still null in the constructor.
        /// </summary>
        [Inject]
        IVehicleService vehicleService;
        [Inject]
        IVehicleSpawnerService vehicleSpawner;
        [Inject]
        Services.Locutions.IGlobalLocutionService locutionService;
        [Inject]
        IGUIService guiService;
        [Inject]
        ITrafficService trafficeService;
        [Inject]
        ILocalizationService localizationService;
        [Inject]
        ICoroutineService coroutineService;

        /// <summary>
        /// Each manager stays null when its kind of route is absent, and Update and FinalizeInScene
        /// skip null managers.
        /// </summary>
        OutOfRouteManager outOfRouteManager;
        InstructionsManager instructionsManager;
        TrafficRouteManager trafficeRouteManager;

        /// <summary>
        /// Steps are sorted by ascending order, so this step comes after any step that keeps the
        /// default order of 0.
        /// </summary>
        public override int GetOrder()
        {
            return 1;
        }

        public override bool ShouldAddStep(IExerciseConfiguration exerciseConfiguration)
        {
            Routes routes = exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Routes;
            // One kind of route is enough for the step to be added.
            return routes.userVehicle.HasPoints || routes.HasTrafficRoutes;
        }

        public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            Routes routes = exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Routes;
            Route userVehicleRoute = routes.userVehicle;
            if (userVehicleRoute.HasPoints)
            {
                // Both user-route managers share the same vehicle transform component.
                IVehicleTransform vehicleTransform = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleTransform>();
                TmExercise tmExercise = exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise;
                outOfRouteManager = new OutOfRouteManager(userVehicleRoute, vehicleTransform, vehicleSpawner, tmExercise, guiService, localizationService, coroutineService);
                // InstructionsManager speaks its first instruction as soon as it is constructed.
                instructionsManager = new InstructionsManager(userVehicleRoute, vehicleService, vehicleTransform, locutionService, guiService, localizationService);
            }
            if (routes.HasTrafficRoutes)
            {

                trafficeRouteManager = new TrafficRouteManager(routes.GetTrafficRoutes(), trafficeService, coroutineService);
            }
        }

        public void PlayTrafficRoute(string routeName)
        {
            // The lookup uses First, which throws InvalidOperationException when no traffic route
            // has this name.
            trafficeRouteManager.Play(routeName);
        }
        public void StopTrafficRoute(string routeName)
        {
            trafficeRouteManager.Stop(routeName);
        }

        public override void Update()
        {
            // Both managers pause while a spawn is in progress, so neither reacts to the vehicle's
            // position in the middle of a respawn.
            if (vehicleService.IsSpawning)
            {
                return;
            }

            if (outOfRouteManager != null)
            {
                outOfRouteManager.Update();
            }
            if (instructionsManager != null)
            {
                instructionsManager.Update();
            }
        }

        public override void FinalizeInScene()
        {
            // Only the instruction manager holds an event subscription, and only the traffic
            // manager holds vehicles to release.
            if (instructionsManager != null)
            {
                instructionsManager.Finish();
            }
            if (trafficeRouteManager != null)
            {
                trafficeRouteManager.Finish();
            }
        }
    }


    /// <summary>
    /// Keeps one Spawner per traffic route and forwards play and stop requests to the spawner whose
    /// route name matches. If two routes share a name, First always picks the earlier one.
    /// </summary>
    public class TrafficRouteManager
    {
        Spawner[] spawners;

        public TrafficRouteManager(IList<Route> routes, ITrafficService trafficService, ICoroutineService coroutineService)
        {
            spawners = routes.Select(r => new Spawner(r, trafficService, coroutineService)).ToArray();
        }
        public void Play(string routeName)
        {
            GetSpawner(routeName).Play();
        }

        public void Stop(string routeName)
        {
            GetSpawner(routeName).StopAndRemoveAllVehicles();
        }
        private Spawner GetSpawner(string routeName)
        {
            return spawners.First(spawner => spawner.RouteName == routeName);
        }

        public void Finish()
        {
            foreach (Spawner spawner in spawners)
            {
                spawner.Finish();
            }
            // Play and Stop must not be called after Finish, because the spawner array is cleared
            // here.
            spawners = null;
        }
        /// <summary>
        /// Spawns traffic vehicles at the first point of one route and attaches a
        /// TrafficRouteFollower to each one. Every stop increments playGeneration. Coroutines
        /// compare the value they captured at start with the current one, so a stale coroutine ends
        /// its loop or releases the vehicle it just created.
        /// </summary>
        class Spawner
        {
            readonly Route route;
            readonly ITrafficService trafficService;
            readonly TSLaneInfo[] lanes;
            readonly ICoroutineService coroutineService;

            public string RouteName => route.info.name;
            List<Traffic.TrafficRouteFollower> playingVehicles;
            /// <summary>
            /// Only StopAndRemoveAllVehicles increments this value.
            /// </summary>
            int playGeneration;

            public Spawner(Route route, ITrafficService trafficService, ICoroutineService coroutineService)
            {
                this.route = route; 
                this.trafficService = trafficService;
                // The lane table is read once, when the spawner is built.
                this.lanes = this.trafficService.TsMainManager.lanes;
                this.coroutineService = coroutineService;
                playingVehicles = new List<Traffic.TrafficRouteFollower>();
            }

            public void Play()
            {
                StartCoroutine(_Play());
            }
            IEnumerator<float> _Play()
            {
                int generation = playGeneration;
                // An amount of 0 spawns a single vehicle. Any other value spawns one every
                // frecuency seconds until the route is stopped, so amount is not a count here.
                if (route.info.amount == 0)
                {
                    // The single vehicle is started without waiting, so _Play ends immediately.
                    StartCoroutine(_CreateAVehicleAndPlay());
                }
                else
                {
                    // The loop ends at the first check after a stop. A creation already under way
                    // finishes and is released by its own generation check.
                    while (generation == playGeneration)
                    {
                        // The frecuency wait begins only after creation finishes, so the spacing
                        // between vehicles is the creation time plus frecuency. For example, a
                        // creation that takes 2 seconds with a frecuency of 5 spawns a vehicle
                        // about every 7 seconds.
                        yield return WaitUntilDone(_CreateAVehicleAndPlay());
                        yield return CoroutineUtils.WaitForSeconds(route.info.frecuency);
                    }
                }
            }



            /// <summary>
            /// The RESET loop type uses this to start a new vehicle from an event handler, outside
            /// any coroutine.
            /// </summary>
            void CreateAVehicleAndPlay()
            {
                coroutineService.StartCoroutine(this, _CreateAVehicleAndPlay());
            }
            IEnumerator<float> _CreateAVehicleAndPlay()
            {
                // The generation is captured before the spawn wait, so a stop that happens during
                // the spawn is detected below.
                int generation = playGeneration;
                CoroutineResult<TSTrafficAI> coroutineResult = new CoroutineResult<TSTrafficAI>();
                // SpawnTrafficEntity delivers the spawned entity through coroutineResult.
                yield return WaitUntilDone(_Create(coroutineResult));
                // A vehicle whose spawn ends after the route was stopped is handed back at once.
                if (generation != playGeneration)
                {
                    trafficService.ReleaseTrafficEntity(coroutineResult.result);
                    yield break;
                }

                // The handler is attached to the follower before Play starts it on the route and
                // lanes.
                Traffic.TrafficRouteFollower playingVehicle = coroutineResult.result.gameObject.AddComponent<Traffic.TrafficRouteFollower>();
                playingVehicle.onRouteCompleted += RouteCompletedHandler;
                playingVehicle.Play(route, lanes);

                // Tracking the follower lets StopAndRemoveAllVehicles remove it later.
                playingVehicles.Add(playingVehicle);
            }

            IEnumerator<float> _Create(CoroutineResult<TSTrafficAI> coroutineResult)
            {
                VehicleFactory.TrafficVehicleInfo.Id id = PickRandom();

                // Every vehicle starts at route[0], with the route's initial rotation, on that
                // point's lane and point ids.
                RoutePoint routePoint = route[0];
                Vector3 position = routePoint.position;
                Quaternion rotation = route.InitialRotation();
                int laneId = routePoint.laneId;
                int pointId = routePoint.pointId;

                yield return WaitUntilDone(trafficService.SpawnTrafficEntity(id, position, rotation, laneId, pointId, coroutineResult));
            }
            VehicleFactory.TrafficVehicleInfo.Id PickRandom()
            {
                // One entry of the route's vehicleType collection is picked at random and cast to
                // the vehicle id type.
                return (VehicleFactory.TrafficVehicleInfo.Id)CollectionUtils.RandomPick(route.info.vehicleType);
            }
            /// <summary>
            /// ONCE removes the vehicle. LOOP only unsubscribes and stops it, so the vehicle stays
            /// in the scene and in playingVehicles until the next stop. RESET removes it and spawns
            /// a new vehicle at the start of the route. Any other value does nothing.
            /// </summary>
            void RouteCompletedHandler(Traffic.TrafficRouteFollower follower)
            {
                if (route.info.loopType == TMTrafficRoute.Info.LoopType.ONCE)
                {
                    StopAndRemove(follower);
                }

                if (route.info.loopType == TMTrafficRoute.Info.LoopType.LOOP)
                {
                    Stop(follower);
                }

                if (route.info.loopType == TMTrafficRoute.Info.LoopType.RESET)
                {
                    StopAndRemove(follower);
                    // The replacement captures the current generation, so a later stop still
                    // releases it.
                    CreateAVehicleAndPlay();
                }
            }

            /// <summary>
            /// The steps run in this order: unsubscribe, stop tracking, read TSTrafficAI while the
            /// follower still exists, destroy only the follower component, then hand the entity
            /// back to the traffic service.
            /// </summary>
            void StopAndRemove(Traffic.TrafficRouteFollower playingVehicle )
            {
                if (playingVehicle == null)
                {
                    return;
                }
                playingVehicle.onRouteCompleted -= RouteCompletedHandler;

                playingVehicles.Remove(playingVehicle);
                TSTrafficAI trafficAI = playingVehicle.GetComponent<TSTrafficAI>();
                Object.Destroy(playingVehicle);
                trafficService.ReleaseTrafficEntity(trafficAI);
            }

            void Stop(Traffic.TrafficRouteFollower playingVehicle)
            {
                if (playingVehicle == null)
                {
                    return;
                }
                playingVehicle.onRouteCompleted -= RouteCompletedHandler;
                playingVehicle.Stop();
            }

            public void Finish()
            {
                StopAndRemoveAllVehicles();
                playingVehicles.Clear();
                // Play must not be called after Finish, because the list is set to null.
                playingVehicles = null;
            }

            public void StopAndRemoveAllVehicles()
            {
                // The generation is incremented first, so running _Play loops and pending
                // creations stop or release their vehicles.
                playGeneration++;
                // The loop runs over a copy because StopAndRemove removes entries from
                // playingVehicles.
                foreach (var pv in playingVehicles.ToArray())
                {
                    StopAndRemove(pv);
                }
            }
            /// <summary>
            /// Starts the operation on this spawner and returns the value that a coroutine yields
            /// to wait until the operation ends.
            /// </summary>
            float WaitUntilDone(System.Collections.Generic.IEnumerator<float> operation)
            {
                return coroutineService.WaitUntilDone(this, StartCoroutine(operation));
            }
            System.Collections.Generic.IEnumerator<float> StartCoroutine(System.Collections.Generic.IEnumerator<float> operation)
            {
                return coroutineService.StartCoroutine(this, operation);
            }
        }
    }



}
