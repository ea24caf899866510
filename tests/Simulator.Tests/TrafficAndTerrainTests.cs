using System;
using System.Collections.Generic;
using System.Linq;
using Assets.platform.installers;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.DeformableTerrains;
using TellaDor.Services.SceneryService;
using UnityEngine;
using VehicleFactory;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The scene's traffic (job 29) and the deformable terrain and its cargo (job 33). The traffic-system asset's own
    /// driving (its AI steering the cars, stopping at red lights or behind the user) is a stand-in that drives nothing:
    /// these tests assert what the project's classes place, reserve, count and compute.
    /// </summary>
    public class TrafficAndTerrainTests : IDisposable
    {
        public void Dispose()
        {
            ExerciseOutcomeTests.NewWorld();
        }

        /// <summary>
        /// A straight lane of points every 5 m along z at x, with its length, speed limit and connectors.
        /// </summary>
        private static TSLaneInfo Lane(float x, int points, params TSLaneConnector[] connectors)
        {
            TSLaneInfo lane = new TSLaneInfo
            {
                points = Enumerable.Range(0, points).Select(i => new TSPoints { point = new Vector3(x, 0f, 5f * i), distanceToNextPoint = 5f }).ToArray(),
                connectors = connectors,
                totalDistance = 5f * (points - 1),
                localizedMaxSpeed = 14,
            };
            return lane;
        }

        private static TSLaneConnector Connector(int nextLane, TSLaneConnector.Direction direction = TSLaneConnector.Direction.Straight)
        {
            return new TSLaneConnector { nextLane = nextLane, direction = direction, points = new TSPoints[0] };
        }

        /// <summary>
        /// SimulationScene with Testland's traffic system (given these lanes), brought up by its orchestrator through the
        /// scenery, the traffic vehicle factory (with the player's Focus car) and the traffic service; the scenery's traffic
        /// setting asks for the given share of Focus cars out of the spawner's amount.
        /// </summary>
        private static SceneContext TrafficScene(int totalCars, int focusShare, params TSLaneInfo[] lanes)
        {
            return TrafficScene(totalCars, focusShare, lanes, null, ("SCENARIO", "Testland"));
        }

        private static SceneContext TrafficScene(int totalCars, int focusShare, TSLaneInfo[] lanes, Action<DiContainer> extraBindings, params (string key, string value)[] parameters)
        {
            ExerciseOutcomeTests.ProjectContainer(parameters);
            // The scenery's traffic system as Testland holds it (the scenes loader, which loads it additively, is left out).
            typeof(Player.Scenes).GetMethod("BuildTestland", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { default(UnityEngine.SceneManagement.Scene) });
            UnityEngine.Object.FindObjectOfType<TSMainManager>().lanes = lanes;
            return ExerciseOutcomeTests.Scene(ExerciseOutcomeTests.InfractionsPrefab(), (container, simulation) =>
            {
                SceneryServiceInstaller scenery = UnityEngine.Object.FindObjectOfType<SceneryServiceInstaller>();
                TrafficSetting setting = ((ScenesDataSetting)Player.SceneBuilder.Get(scenery, "ScenesData")).Setting[new ScenesDataKey(SceneryParams.TScenery.DEFAULT)].TrafficSetting;
                setting.VehiclesIds.Single(v => v.Id == TrafficVehicleInfo.Id.Focus).Proportion = focusShare;
                setting.totalAmountOfCars = totalCars;
                setting.amount = totalCars;
                extraBindings?.Invoke(container);
            }, typeof(ISceneryService), typeof(IDataBusService), typeof(ITrafficVehicleFactoryService), typeof(ITrafficService));
        }

        /// <summary>
        /// The scene's traffic as the orchestrator brings it up: the traffic service has the factory build the setting's
        /// share of cars and hands them to the spawner, which puts each on a lane point facing along the lane, reserves the
        /// point, takes its share of the lane, gives it the lane's speed limit and the next lane of its path; the car's
        /// dipped headlight, which its graphics creator placed, is among its lights.
        /// </summary>
        [Fact]
        public void TrafficServicePutsItsShareOfFactoryCarsOnTheLaneReservingTheirPointsAtTheLanesSpeed()
        {
            TSLaneInfo road = Lane(50f, 21, Connector(1));
            SceneContext scene = TrafficScene(2, 50, road, Lane(55f, 21));
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));

            TrafficService traffic = (TrafficService)scene.Container.Resolve<ITrafficService>();
            Assert.True(traffic.IsServiceReady);
            TSTrafficAI car = Assert.Single(traffic.TrafficSpawner.trafficCars);
            JALTALORTrafficNavigator navigation = car.GetComponent<JALTALORTrafficNavigator>();
            Assert.True(car.gameObject.activeInHierarchy);
            Assert.Equal(0, navigation.currentLane);
            Assert.Same(road.points, navigation.waypoints);
            Assert.Same(car, road.points[navigation.currentWaypoint].carwhoReserved);
            Assert.Equal(50f, car.transform.position.x);
            Assert.Equal(Vector3.forward, car.transform.forward);
            Assert.Equal(14f, navigation.currentMaxSpeed);
            Assert.Equal(Mathf.Round(5f / 100f * 100f), road.totalOcupation);
            Assert.Equal(1, Assert.Single(navigation.nextLanesPath).lane);
            Assert.NotNull(Assert.Single(car.GetComponent<JALTALORTrafficSimpleCar>().DipLights.LightsComponents));
        }

        /// <summary>
        /// Clearing the traffic parks every car (at the scenery's unused position) and gives back the lane share and the lane
        /// points each had taken, so that other cars can take them.
        /// </summary>
        [Fact]
        public void ClearingTheTrafficParksTheCarsAndGivesBackTheirLaneShareAndReservedPoints()
        {
            TSLaneInfo road = Lane(50f, 41);
            SceneContext scene = TrafficScene(2, 100, road);
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            ITrafficService traffic = scene.Container.Resolve<ITrafficService>();
            float takenOnTheRoad = road.totalOcupation;
            int pointsTaken = road.points.Count(p => p.reservationID != 0);

            traffic.ClearTraffic();

            Assert.True(takenOnTheRoad > 0f);
            Assert.True(pointsTaken > 0);
            Assert.Equal(0f, road.totalOcupation);
            Assert.All(road.points, p => Assert.Equal(0, p.reservationID));
            Assert.All(traffic.TrafficSpawner.trafficCars, car =>
            {
                Assert.False(car.gameObject.activeSelf);
                Assert.Equal(traffic.TrafficSpawner.unusedCarsPosition, car.transform.position);
            });
        }

        /// <summary>
        /// The exercise's traffic intensity, given in percent, sets the share of the spawner's cars on the road; the
        /// instructor changes it, and the traffic's reboot clears the road and puts the exercise's share back.
        /// </summary>
        [Fact]
        public void ExerciseTrafficIntensityInPercentSetsTheCarsOnTheRoadAndARebootPutsItBackAfterTheInstructorsChange()
        {
            SceneContext scene = TrafficScene(4, 100, new[] { Lane(50f, 41), Lane(60f, 41) }, null, ("SCENARIO", "Testland"), ("TRAFFIC_INTENSITY", "50"));
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            ITrafficService traffic = scene.Container.Resolve<ITrafficService>();
            JALTALORTrafficSpawner spawner = traffic.TrafficSpawner;
            int fromTheExercise = spawner.Amount;
            traffic.TrafficIntensity = 1f;
            int fromTheInstructor = spawner.Amount;
            int cleared = 0;
            traffic.OnTrafficCleared += () => cleared++;

            System.Collections.IEnumerator reboot = traffic.Reboot();
            while (reboot.MoveNext()) { }

            Assert.Equal(new[] { 2, 4, 2 }, new[] { fromTheExercise, fromTheInstructor, spawner.Amount });
            Assert.Equal(0.5f, traffic.TrafficIntensity);
            Assert.Equal(1, cleared);
        }

        /// <summary>
        /// Emergency and overtaking vehicles (spawned for the instructor's events, apart from the pooled traffic) are parked
        /// once the user is beyond the spawner's range of them (the overtaking one in the entities' pool), the others kept;
        /// the oldest emergency vehicle left can be taken back.
        /// </summary>
        [Fact]
        public void EmergencyAndOvertakingVehiclesAreParkedOnceOutOfTheSpawnersRangeAndTheOldestLeftCanBeTakenBack()
        {
            SceneContext scene = TrafficScene(0, 0, Lane(50f, 41));
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            ITrafficService traffic = scene.Container.Resolve<ITrafficService>();
            JALTALORTrafficSpawner spawner = traffic.TrafficSpawner;
            Func<int, GameObject> spawn = point =>
            {
                CoroutineResult<TSTrafficAI> spawned = new CoroutineResult<TSTrafficAI>();
                IEnumerator<float> creation = traffic.SpawnTrafficEntity(TrafficVehicleInfo.Id.Focus, new Vector3(50f, 0f, 5f * point), Quaternion.identity, 0, point, spawned);
                while (creation.MoveNext()) { }
                return spawned.result.gameObject;
            };
            GameObject farAmbulance = spawn(0);
            GameObject nearPolice = spawn(30);
            GameObject overtaken = spawn(20);
            GameObject pool = new GameObject("SpawnedEntitiesPool");
            pool.transform.position = new Vector3(0f, -100f, 0f);
            spawner.AddEmercencyVehicleToSpawned(farAmbulance);
            spawner.AddEmercencyVehicleToSpawned(nearPolice);
            spawner.AddOvertakingVehicleToSpawned(overtaken, pool);

            // The user 600 m down the road: the spawner's range reaches 1.2 x (445 + 5)^2 squared metres, about 493 m.
            spawner.myPosition = new Vector3(50f, 0f, 600f);
            FrameLoop.Step();
            bool policeOnTheRoad = nearPolice.activeSelf;
            GameObject takenBack = spawner.RemoveFirstEmergencyVehicle();

            Assert.False(farAmbulance.activeSelf);
            Assert.Equal(spawner.unusedCarsPosition, farAmbulance.transform.position);
            Assert.False(overtaken.activeSelf);
            Assert.Same(pool.transform, overtaken.transform.parent);
            Assert.Equal(pool.transform.position, overtaken.transform.position);
            Assert.True(policeOnTheRoad);
            Assert.Same(nearPolice, takenBack);
            Assert.False(nearPolice.activeSelf);
        }

        /// <summary>
        /// A route of the training manager (as RouteTMStep plays it): a vehicle of the route's kind spawned through the
        /// traffic service at the route's start, given the route's lanes once each (with the connector between them; points
        /// off the lanes left out) and speed (which caps the traffic AI's lane speed); when the traffic system's AI brings it
        /// to the route's last point, its step hands it back.
        /// </summary>
        [Fact]
        public void ARouteVehicleTakesTheRoutesLanesAtItsSpeedAndIsHandedBackAtTheEnd()
        {
            TSLaneInfo[] lanes = { Lane(50f, 21, Connector(2, TSLaneConnector.Direction.Left), Connector(1)), Lane(50f, 21), Lane(40f, 21) };
            SceneContext scene = TrafficScene(0, 0, lanes);
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            ITrafficService traffic = scene.Container.Resolve<ITrafficService>();
            RouteCreator.Route route = new RouteCreator.Route { info = { name = "bus", speed = 36f } };
            // Route points off the lanes (on a connector, or clicked beside the road) name no lane.
            foreach ((int lane, int point) in new[] { (0, 0), (-1, -1), (0, 10), (-1, -1), (1, 0), (1, 5) })
            {
                route.Add(new RouteCreator.RoutePoint(new Vector3(50f, 0f, 5f * point), lane, point));
            }
            CoroutineResult<TSTrafficAI> spawned = new CoroutineResult<TSTrafficAI>();
            IEnumerator<float> spawn = traffic.SpawnTrafficEntity(TrafficVehicleInfo.Id.Focus, route[0].position, route.InitialRotation(), 0, 0, spawned);
            while (spawn.MoveNext()) { }
            Traffic.TrafficRouteFollower follower = spawned.result.gameObject.AddComponent<Traffic.TrafficRouteFollower>();
            List<Traffic.TrafficRouteFollower> completed = new List<Traffic.TrafficRouteFollower>();
            follower.onRouteCompleted += f =>
            {
                completed.Add(f);
                UnityEngine.Object.Destroy(f);
            };
            follower.Play(route, lanes);
            Rigidbody body = follower.GetComponent<Rigidbody>();
            FrameLoop.Step();
            float speed = body.velocity.magnitude;
            JALTALORTrafficNavigator navigation = follower.GetComponent<JALTALORTrafficNavigator>();
            navigation.currentLane = 1;
            navigation.currentWaypoint = 5;
            FrameLoop.Run(2);

            Assert.Equal(new[] { (0, -1, false), (0, 1, true), (1, -1, false) }, follower.path.Select(s => (s.lane, s.connector, s.isConnector)));
            Assert.Equal(10f, speed, 3);
            Assert.Single(completed);
            // Handed back at the end: a car the factory made for the route is not one of the spawner's pooled cars.
            traffic.ReleaseTrafficEntity(spawned.result);
        }

        /// <summary>
        /// A route of the training manager with an amount (as RouteTMStep's traffic route manager plays it) spawns a vehicle
        /// of its kind every frecuency seconds until it is stopped: its vehicles are then handed back and no more come.
        /// </summary>
        [Fact]
        public void ARouteWithAnAmountSpawnsItsVehiclesUntilItIsStopped()
        {
            SceneContext scene = TrafficScene(0, 0, Lane(50f, 21));
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            RouteCreator.Route route = new RouteCreator.Route
            {
                info = { name = "bus", speed = 36f, amount = 2, frecuency = 1f, vehicleType = new[] { (int)TrafficVehicleInfo.Id.Focus } }
            };
            route.Add(new RouteCreator.RoutePoint(new Vector3(50f, 0f, 0f), 0, 0));
            route.Add(new RouteCreator.RoutePoint(new Vector3(50f, 0f, 100f), 0, 20));
            TellaDor.Services.TrainingManager.TrafficRouteManager routes = new TellaDor.Services.TrainingManager.TrafficRouteManager(
                new[] { route }, scene.Container.Resolve<ITrafficService>(), scene.Container.Resolve<ICoroutineService>());

            routes.Play("bus");
            FrameLoop.RunFor(1.5f);
            int playing = UnityEngine.Object.FindObjectsOfType<Traffic.TrafficRouteFollower>().Length;
            routes.Stop("bus");
            FrameLoop.RunFor(3f);

            Assert.Equal(2, playing);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Traffic.TrafficRouteFollower>());
        }

        /// <summary>
        /// SimulationScene with the debug traffic (DebugTrafficInstaller, with the traffic installer's prefabs, in its place),
        /// brought up outside the replay after the truck: the service hangs the player finder on the truck and gets ready; a car
        /// spawned behind the truck and an accident ahead of it are then told as what they are.
        /// </summary>
        [Fact]
        public void DebugTrafficServiceHangsThePlayerFinderOnTheTruckAndGetsReady()
        {
            ExerciseOutcomeTests.ProjectContainer(("SCENARIO", "Testland"));
            typeof(Player.Scenes).GetMethod("BuildTestland", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { default(UnityEngine.SceneManagement.Scene) });
            UnityEngine.Object.FindObjectOfType<TSMainManager>().lanes = new[] { Lane(50f, 41) };
            SceneContext scene = ExerciseOutcomeTests.Scene(ExerciseOutcomeTests.InfractionsPrefab(), (container, simulation) =>
            {
                container.BindInterfacesTo<SpawnPointService>().FromComponentInNewPrefab(simulation.spawnPointService).AsSingle();
                container.BindInterfacesTo<VehicleSpawnerService>().AsSingle();
                container.BindInterfacesTo<GlobalSceneryService>().FromComponentInNewPrefabResource("SceneryService").AsSingle();
                TrafficInstaller traffic = simulation.GetComponent<TrafficInstaller>();
                DebugTrafficInstaller debug = simulation.gameObject.AddComponent<DebugTrafficInstaller>();
                debug.settings = new DebugTrafficInstaller.Settings { encapsulateColliderPrefab = traffic.settings.encapsulateColliderPrefab, PlayerFinder = traffic.settings.PlayerFinder };
                Player.SceneBuilder.Set(debug, "_trafficService", Player.SceneBuilder.Prefab("DebugTrafficService", "TellaDor.Services.DebugTrafficService"));
                Player.SceneBuilder.Set(debug, "_trafficVehiclesFactory", ((GameObject)Player.SceneBuilder.Get(traffic, "_trafficVehiclesFactory")).GetComponent<TrafficVehicleFactoryService>());
                List<MonoInstaller> installers = simulation.GetComponent<SceneContext>().Installers;
                installers[installers.IndexOf(traffic)] = debug;
            }, typeof(ISceneryService), typeof(IDataBusService), typeof(IVehicleConfigurationParserService), typeof(IGameObjectCreationService),
                typeof(IPhysicEnvironmentService), typeof(ISpawnPointService), typeof(IVehicleFactoryService), typeof(VehicleDynamics.IVehicleService),
                typeof(IVehicleSpawnerService), typeof(ITrafficVehicleFactoryService), typeof(ITrafficService));
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();

            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            Assert.IsType<DebugTrafficService>(scene.Container.Resolve<ITrafficService>());
            Assert.True(scene.Container.Resolve<ITrafficService>().IsServiceReady);
            JALTALORTrafficPlayerFinder finder = scene.Container.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.VehicleBase.GetComponentInChildren<JALTALORTrafficPlayerFinder>();
            Assert.NotNull(finder);
            // A plain car asked for behind the truck, on the lane's 30th point, is told as a car.
            List<TVehicleType> spawned = new List<TVehicleType>();
            DebugTrafficService debugTraffic = (DebugTrafficService)scene.Container.Resolve<ITrafficService>();
            debugTraffic.OnVehicledSpawned += spawned.Add;
            finder.laneFound = 0;
            finder.pointFound = 30;
            debugTraffic.SpawnVehicleByDistance(TrafficVehicleInfo.Id.Focus, 10f);
            Assert.Equal(new[] { TVehicleType.car }, spawned);
            // An accident asked for ahead of the truck puts the setting's crash on the road and is told as an accident.
            List<string> obstacles = new List<string>();
            debugTraffic.OnSpawnAccident += () => obstacles.Add("accident");
            debugTraffic.OnSpawnBrokenCar += () => obstacles.Add("broken car");
            TrafficSetting setting = scene.Container.Resolve<TellaDor.Configuration.IConfiguration>().GetSetting<TrafficSetting>();
            setting.CrashPrefab = new GameObject("Crash");
            setting.BrokenCarPrefab = new GameObject("BrokenCar");
            finder.pointFound = 10;
            debugTraffic.SpawnAccidentByDifficulty(TDifficulty.Medium);
            FrameLoop.Step();
            Assert.Equal(new[] { "accident" }, obstacles);
            Assert.Equal(new Vector3(50f, 0f, 150f), GameObject.Find("Crash(Clone)").transform.position);
        }

        /// <summary>
        /// The player finder of the scene's traffic installer (which the traffic service hangs on the user vehicle): it takes
        /// the nearest point of a lane that runs the vehicle's way, follows it point by point, and finds nothing on a lane
        /// driven against, on a pedestrian lane or farther than its reach.
        /// </summary>
        [Fact]
        public void PlayerFinderFollowsTheLaneRunningTheVehiclesWayButNotOneAgainstItAPedestrianLaneOrOneOutOfReach()
        {
            DiContainer project = ExerciseOutcomeTests.ProjectContainer();
            GameObject installerObject = new GameObject("SceneContext");
            TrafficInstaller installer = (TrafficInstaller)Player.SceneBuilder.Add(installerObject, "Assets.platform.installers.TrafficInstaller");
            Player.SceneBuilder.Fill(installer, "settings.PlayerFinder", "TellaDor.Services.JALTALORTrafficPlayerFinder");
            TSLaneInfo sidewalk = Lane(10f, 21);
            sidewalk.vehicleType = TSLaneInfo.VehicleType.Pedestrians;
            TSMainManager manager = new GameObject("Traffic System").AddComponent<TSMainManager>();
            manager.lanes = new[] { Lane(0f, 21), sidewalk };
            JALTALORTrafficPlayerFinder finder = project.InstantiatePrefabForComponent<JALTALORTrafficPlayerFinder>(installer.settings.PlayerFinder.gameObject);
            List<(int lane, int point)> changes = new List<(int, int)>();
            finder.LaneChanged += (sender, args) => changes.Add((args.Lane, args.Point));

            finder.transform.position = new Vector3(0.5f, 0f, 20.5f);
            finder.Initialize(manager);
            finder.transform.position = new Vector3(0.5f, 0f, 26f);
            FrameLoop.RunFor(0.2f);
            float distanceToNext = finder.CurrentDistanceToPoint;
            List<bool> onNetworkOffTheLane = new List<bool>();
            float z = 26f;
            foreach ((Vector3 position, Vector3 forward) in new[] { (new Vector3(0.5f, 0f, z), Vector3.back), (new Vector3(10f, 0f, z), Vector3.forward),
                (new Vector3(-2f * finder.maxDistance, 0f, z), Vector3.forward) })
            {
                finder.transform.SetPositionAndRotation(position, Quaternion.LookRotation(forward));
                FrameLoop.RunFor(0.2f);
                onNetworkOffTheLane.Add(finder.IsOnNetwork);
                z += 5f;
                finder.transform.SetPositionAndRotation(new Vector3(0.5f, 0f, z), Quaternion.identity);
                FrameLoop.RunFor(0.2f);
            }

            Assert.Equal(new[] { (0, 4), (0, 5), (0, 6), (0, 7), (0, 8) }, changes);
            Assert.Equal(Vector3.Distance(new Vector3(0.5f, 0f, 26f), new Vector3(0f, 0f, 30f)), distanceToNext, 3);
            Assert.Equal(new[] { false, false, false }, onNetworkOffTheLane);
        }

        /// <summary>
        /// A sudden-brake trigger of the scenery holds the traffic car that reserved its lane point for its stop time (its
        /// AI off, the car braking) and then lets it drive on.
        /// </summary>
        [Fact]
        public void SuddenBrakeHoldsTheCarOnItsPointForItsStopTimeThenLetsItDriveOn()
        {
            FrameLoop.Reset();
            TSMainManager manager = new GameObject("Traffic System").AddComponent<TSMainManager>();
            manager.lanes = new[] { Lane(0f, 21), Lane(5f, 21) };
            GameObject triggerObject = new GameObject("SuddenBrake");
            triggerObject.SetActive(false);
            TSEventTriggerSuddenBrake trigger = triggerObject.AddComponent<TSEventTriggerSuddenBrake>();
            trigger.stopTime = 3f;
            trigger.startingPoint = new TSNavigation.TSReservedPoints { lane = 1, point = 6, connector = -1 };
            triggerObject.SetActive(true);
            GameObject carObject = new GameObject("TrafficCar");
            JALTALORTrafficAI car = carObject.AddComponent<JALTALORTrafficAI>();
            carObject.AddComponent<JALTALORTrafficSimpleCar>();
            FrameLoop.Step();

            triggerObject.SendMessage("OnTriggerEnter");
            FrameLoop.Run(3);
            bool drivingBeforeItReachesThePoint = car.enabled;
            manager.lanes[1].points[6].carwhoReserved = car;
            FrameLoop.Run(2);
            bool drivingWhileHeld = car.enabled;
            FrameLoop.RunFor(2f);
            bool drivingBeforeTheStopTimeIsUp = car.enabled;
            FrameLoop.RunFor(1.5f);

            Assert.True(drivingBeforeItReachesThePoint);
            Assert.False(drivingWhileHeld);
            Assert.False(drivingBeforeTheStopTimeIsUp);
            Assert.True(car.enabled);
            Assert.Null(trigger.tAI);
        }

        /// <summary>
        /// A traffic light (or a level crossing) turns green, yellow and red for its times, lighting only the lamp on, and
        /// raises its barrier only while green.
        /// </summary>
        [Fact]
        public void TrafficLightTurnsGreenYellowRedForItsTimesAndRaisesTheBarrierOnlyWhileGreen()
        {
            FrameLoop.Reset();
            GameObject lightObject = new GameObject("TrafficLight");
            lightObject.SetActive(false);
            LogicTrafficLight light = lightObject.AddComponent<LogicTrafficLight>();
            light.greenLight = new GameObject("Green");
            light.yellowLight = new GameObject("Yellow");
            light.redLight = new GameObject("Red");
            light.barrier = new GameObject("Barrier");
            light.redTime = 2f;
            light.greenTime = 3f;
            light.yellowTime = 1f;
            lightObject.SetActive(true);
            List<(TSTrafficLight.LightType light, bool green, bool yellow, bool red, int barrier)> seen = new List<(TSTrafficLight.LightType, bool, bool, bool, int)>();
            Action look = () => seen.Add((light.LightOn(), light.greenLight.activeSelf, light.yellowLight.activeSelf, light.redLight.activeSelf,
                Mathf.RoundToInt(light.barrier.transform.localEulerAngles.x)));

            look();
            FrameLoop.RunFor(1.9f);
            look();
            FrameLoop.RunFor(0.2f);
            look();
            FrameLoop.RunFor(3f);
            look();
            FrameLoop.RunFor(1f);
            look();

            Assert.Equal(new[]
            {
                (TSTrafficLight.LightType.Red, false, false, true, 0),
                (TSTrafficLight.LightType.Red, false, false, true, 0),
                (TSTrafficLight.LightType.Green, true, false, false, 80),
                (TSTrafficLight.LightType.Yellow, false, true, false, 0),
                (TSTrafficLight.LightType.Red, false, false, true, 0),
            }, seen);
        }

        // Job 33: the user's shovel and its cargo (the terrain's particles counted by the shovel's detector).

        /// <summary>
        /// The shovel's cargo container as a vehicle's holds it (the container's own rules, no vehicle behind it).
        /// </summary>
        private class Bucket : CCargoContainer { }

        /// <summary>
        /// The user's shovel: its particle detector (counting the particles' volume at the terrain's cargo density), its
        /// cargo container and its cargo manager, and the unload-zone checker (a child below it) that the manager asks.
        /// </summary>
        private static UserPhysicCargoManager Shovel(out ParticleDetector detector, out Bucket bucket, out UnloadZoneChecker checker)
        {
            FrameLoop.Reset();
            GameObject shovel = new GameObject("Shovel");
            shovel.SetActive(false);
            shovel.transform.position = new Vector3(0f, 3f, 0f);
            detector = shovel.AddComponent<ParticleDetector>();
            detector.gatherVolume = true;
            detector.resetVolumeEveryFixedUpdate = false;
            detector.density = 1600f;
            bucket = shovel.AddComponent<Bucket>();
            bucket.MaxCargo = 10000f;
            GameObject checkerObject = new GameObject("UnloadZoneChecker");
            checkerObject.transform.SetParent(shovel.transform);
            checkerObject.transform.localPosition = new Vector3(0f, -1f, 0f);
            checkerObject.AddComponent<BoxCollider>();
            checker = checkerObject.AddComponent<UnloadZoneChecker>();
            UserPhysicCargoManager manager = shovel.AddComponent<UserPhysicCargoManager>();
            manager.cargoContainer = bucket;
            manager.detector = detector;
            Player.SceneBuilder.Set(manager, "_checker", checker);
            shovel.SetActive(true);
            FrameLoop.Step();
            return manager;
        }

        [Fact]
        public void ShovelLoadsTheCountedMassInWholeKilosAndKeepsALoadSetByTheInstructorUntilTheNextParticles()
        {
            UserPhysicCargoManager shovel = Shovel(out ParticleDetector detector, out Bucket bucket, out _);

            detector.ChangeVolume(0.0051f);
            FrameLoop.Step();
            float loaded = bucket.GetCargo();
            bool unloadingWhileTheMassGrows = shovel.IsUnloading;
            FrameLoop.Step();
            bool unloadingOnceItHolds = shovel.IsUnloading;
            bucket.SetCargoRatioFromOthers(0.33333f);
            FrameLoop.Run(2);
            float setByTheInstructor = bucket.GetCargo();
            detector.ChangeVolume(0.0051f);
            FrameLoop.Step();
            float reloaded = bucket.GetCargo();
            detector.ChangeVolume(-0.0051f);
            FrameLoop.Step();

            Assert.Equal(8f, loaded);
            Assert.False(unloadingWhileTheMassGrows);
            Assert.False(unloadingOnceItHolds);
            Assert.Equal(3333.3f, setByTheInstructor, 1);
            Assert.Equal(Mathf.Floor(3333.3f + 0.0051f * 1600f), reloaded);
            Assert.True(shovel.IsUnloading);
        }

        [Fact]
        public void ShovelIsInTheRightZoneOnlyInsideAnUnloadZoneAndUnloadsSafelyOnlyBelowTheZonesSafeHeight()
        {
            UserPhysicCargoManager shovel = Shovel(out _, out _, out UnloadZoneChecker checker);
            GameObject zoneObject = new GameObject("RocksZone");
            zoneObject.AddComponent<BoxCollider>();
            UnloadZoneContainer zone = zoneObject.AddComponent<UnloadZoneContainer>();
            zone._unloadZone = UnloadZone.Rocks;
            zone.unloadSafeHeight = 5f;
            bool inZoneBeforeEntering = shovel.IsInRightZone();
            bool safeOutOfAnyZone = shovel.IsUnloadingAtSafeHeight();

            checker.SendMessage("OnTriggerEnter", zoneObject.GetComponent<Collider>());
            bool inZone = shovel.IsInRightZone();
            bool safeAt3m = shovel.IsUnloadingAtSafeHeight();
            shovel.transform.position = new Vector3(0f, 6f, 0f);
            bool safeAt6m = shovel.IsUnloadingAtSafeHeight();
            checker.SendMessage("OnTriggerExit", zoneObject.GetComponent<Collider>());

            Assert.Equal(new[] { false, true, true, true, false, false }, new[] { inZoneBeforeEntering, safeOutOfAnyZone, inZone, safeAt3m, safeAt6m, shovel.IsInRightZone() });
        }

        /// <summary>
        /// The deformable terrain service's prefab as the player's SimulationScene holds it in its installer.
        /// </summary>
        private static GameObject TerrainServicePrefab()
        {
            return (GameObject)Player.SceneBuilder.Get(UnityEngine.Object.FindObjectOfType<DeformableTerrainServiceInstaller>(), "_deformableTerrainServicePrefab");
        }

        /// <summary>
        /// The replay of a mining exercise: the deformable terrain service (bound as its installer binds it for a product
        /// with deformable meshes, brought up in the scene's order) registers the scene's terrain with the terrains'
        /// manager, and each recorded value it is given sets the height it holds on the sample and terrain it names
        /// ((sample x 10 + terrain) x 1000 + height in thousandths).
        /// </summary>
        [Fact]
        public void ReplayedTerrainValuesSetTheRecordedHeightOnTheSampleTheyName()
        {
            DiContainer project = ExerciseOutcomeTests.ProjectContainer();
            DeformableTerrain terrain = Pit(out _, out _);
            SceneContext scene = ExerciseOutcomeTests.Scene(ExerciseOutcomeTests.InfractionsPrefab(),
                (container, simulation) => container.BindInterfacesTo<DeformableTerrainService>().FromComponentInNewPrefab(TerrainServicePrefab()).AsSingle(),
                typeof(IDataBusService), typeof(IDeformableTerrainsOperationsService));
            // The scene is installed as the simulator's (the player's scene has no replay vehicle manager); the services
            // come up in the replay mode.
            project.Resolve<TellaDor.SimulatorModes.ISimulatorModes>().Mode = TellaDor.SimulatorModes.Mode.Replay;
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            IDeformableTerrainsOperationsService service = scene.Container.Resolve<IDeformableTerrainsOperationsService>();
            service.RegisterTerrain(terrain);

            service.ApplyReplayMessageDataToTerrain(terrain.Id, new[] { (70 * 10 + terrain.Id) * 1000 + 456, (33 * 10 + terrain.Id) * 1000 + 5 });

            Assert.Equal(0, terrain.Id);
            Assert.False(terrain.enableErosion);
            // The heights wait in the terrain's new buffer for the particle solver's step (a stand-in here) to swap them in.
            Assert.Equal(0.456f, terrain.GetNewHeight(70 % 33, 70 / 33), 3);
            Assert.Equal(0.005f, terrain.GetNewHeight(0, 1), 3);
            Assert.Equal(0f, terrain.GetNewHeight(1, 0));
        }

        /// <summary>
        /// A 16 m by 16 m pit, 10 m high, sampled 33 by 33, made deformable, with the particle solver's manager beside it;
        /// the given components are added to the pit before it wakes.
        /// </summary>
        static DeformableTerrain Pit(out Obi.ObiSolver solver, out Manager manager, params Type[] components)
        {
            GameObject managerObject = new GameObject("DeformableTerrainsManager");
            managerObject.SetActive(false);
            solver = managerObject.AddComponent<Obi.ObiSolver>();
            solver.maxParticles = 64;
            managerObject.AddComponent<Obi.ObiEmitter>().EmitterMaterial = ScriptableObject.CreateInstance<Obi.ObiEmitterMaterial>();
            manager = managerObject.AddComponent<Manager>();
            managerObject.SetActive(true);
            GameObject terrainObject = new GameObject("Pit");
            terrainObject.SetActive(false);
            TerrainData heights = new TerrainData { heightmapResolution = 33, size = new Vector3(16f, 10f, 16f) };
            terrainObject.AddComponent<Terrain>().terrainData = heights;
            terrainObject.AddComponent<TerrainCollider>().terrainData = heights;
            terrainObject.AddComponent<Obi.ObiCollider>();
            terrainObject.AddComponent<UnityTerrainWrapper>();
            DeformableTerrain terrain = terrainObject.AddComponent<DeformableTerrain>();
            terrain.mergeMinParticleRadius = 0.1f;
            foreach (Type component in components)
            {
                terrainObject.AddComponent(component);
            }
            terrainObject.SetActive(true);
            return terrain;
        }

        /// <summary>
        /// The deformable terrain drawn by its own mesh renderer: a sample dug lower shows at its new height in metres, and
        /// with the visual merge on, a particle touching the terrain (at its middle, or at its corner, where the merge's
        /// kernel reaches past the edge) raises the mesh under it while it touches, and no longer once no particle does.
        /// </summary>
        [Fact]
        public void TheTerrainsMeshShowsItsDugHeightsAndRaisesWhereParticlesTouchItWhileTheyDo()
        {
            FrameLoop.Reset();
            DeformableTerrain terrain = Pit(out Obi.ObiSolver solver, out Manager manager, typeof(TerrainRenderer));
            TerrainRenderer renderer = terrain.GetComponent<TerrainRenderer>();
            manager.RegisterTerrain(terrain);
            Mesh mesh = (Mesh)Player.SceneBuilder.Get(((List<TerrainRendererPatch>)Player.SceneBuilder.Get(renderer, "_patches"))[0], "_mesh");
            Func<int, int, float> meshHeight = (x, z) => mesh.vertices[z * 33 + x].y;

            // A sample dug to 3 m (0.3 of the terrain's 10 m height).
            ITerrainSetOperation setHeight = new DeformableTerrain.SetHeightOperation();
            TerrainSetOperationData dig = new TerrainSetOperationData(5, 5, 3f, false);
            terrain.ExecuteSetOperation(ref setHeight, ref dig);
            Assert.True(FrameLoop.RunUntil(() => Math.Abs(meshHeight(5, 5) - 3f) < 0.001f, 10), meshHeight(5, 5).ToString());

            // Particles touch the terrain at its middle and at its corner; then none does.
            renderer.enableVisualMerge = true;
            terrain.enableMerge = false;
            solver.positions[0] = terrain.GetPositionFromSample(16, 16, true);
            solver.positions[1] = terrain.GetPositionFromSample(0, 0, true);
            Manager.ContactData[] contacts = { new Manager.ContactData(terrain, 0f, 0), new Manager.ContactData(terrain, 0f, 0) };
            terrain.NotifyParticlesImpact(manager, contacts, new[] { 0, 1 }, 0, 1);
            Func<bool> raised = () => meshHeight(16, 16) > terrain.GetNewHeight(16, 16, false) + 0.01f && meshHeight(0, 0) > terrain.GetNewHeight(0, 0, false) + 0.01f;
            Assert.True(FrameLoop.RunUntil(raised, 10), meshHeight(16, 16) + " " + meshHeight(0, 0));
            terrain.NotifyParticlesImpact(manager, contacts, new[] { 0, 1 }, 0, -1);
            Func<bool> flat = () => Math.Abs(meshHeight(16, 16) - terrain.GetNewHeight(16, 16, false)) < 0.001f && Math.Abs(meshHeight(0, 0) - terrain.GetNewHeight(0, 0, false)) < 0.001f;
            Assert.True(FrameLoop.RunUntil(flat, 10), meshHeight(16, 16) + " " + meshHeight(0, 0));
        }

        /// <summary>
        /// A dumper that carries the cargo away: the deformable terrain service (bound as its installer binds it) takes a
        /// parked car of the scene's traffic and puts it at the start of the lane, heading along it, and takes it off the
        /// road when it has done its job; with every traffic car on the road there is none to take.
        /// </summary>
        [Fact]
        public void CargoDumperIsAParkedTrafficCarPutAtTheLanesStartAndTakenOffWhenDone()
        {
            TSLaneInfo haulRoad = Lane(80f, 21);
            SceneContext scene = TrafficScene(2, 100, new[] { Lane(50f, 41), haulRoad }, container => container.BindInterfacesTo<DeformableTerrainService>()
                .FromComponentInNewPrefab(TerrainServicePrefab())
                .AsSingle(), ("SCENARIO", "Testland"));
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            ITrafficService traffic = scene.Container.Resolve<ITrafficService>();
            IDeformableTerrainsOperationsService mining = scene.Container.Resolve<IDeformableTerrainsOperationsService>();
            foreach (TSTrafficAI car in traffic.TrafficSpawner.trafficCars)
            {
                car.Enable(true);
            }
            TSTrafficAI noneParked = mining.SpawnCargoDumper(1);
            traffic.ClearTraffic();

            TSTrafficAI dumper = mining.SpawnCargoDumper(1);
            JALTALORTrafficNavigator navigation = dumper.GetComponent<JALTALORTrafficNavigator>();
            bool onTheRoad = dumper.gameObject.activeInHierarchy;
            mining.DisableDumper(navigation);

            Assert.Null(noneParked);
            Assert.Contains(dumper, traffic.TrafficSpawner.trafficCars);
            Assert.True(onTheRoad);
            Assert.Equal(haulRoad.points[0].point, dumper.transform.position);
            Assert.Equal(Vector3.forward, dumper.transform.forward);
            Assert.Equal((1, 0), (navigation.currentLane, navigation.currentWaypoint));
            Assert.False(dumper.gameObject.activeSelf);
        }

        /// <summary>
        /// The instructor sets the scenery's dumpers to a fill level: each level is kept (for the exercise's parameters) as
        /// the share of the dumpers' capacity it fills, and the dumper zone reports the tons it took.
        /// </summary>
        [Fact]
        public void InstructorsDumperLevelsAreKeptAsTheShareTheyFillAndTheDumperReportsTheTonsItTook()
        {
            DiContainer project = ExerciseOutcomeTests.ProjectContainer();
            UnloadZoneContainer dumper = new GameObject("RockDumperZone").AddComponent<UnloadZoneContainer>();
            dumper._unloadZone = UnloadZone.RockDumper;
            dumper.zoneMaxCargo = 10000f;
            SceneryCargoManager cargo = new GameObject("DeformableTerrainService").AddComponent<SceneryCargoManager>();
            FrameLoop.Step();
            cargo.InitializedByService(null, project.Resolve<INetworkMessageService>(), true);
            List<float> levels = new List<float>();
            cargo.OnDumpersLoadLevelChanged += () => levels.Add(cargo.DumpersLoadLevelSettedFromPI);
            List<float> tons = new List<float>();
            dumper.OnCargoVariationInZone += (added, zone) => tons.Add(added);

            cargo.SetDumpersLoadLevel75();
            cargo.SetDumpersLoadLevel100();

            Assert.Equal(new[] { 0.75f, 1f }, levels);
            Assert.Equal(new[] { 7.5f, 2.5f }, tons);
            Assert.Equal(10000f, dumper.GetCargo());
        }
    }
}
