using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The exercise's world as the player's scenes and prefabs hold it (job 29 traffic, 32 the road's grip, 48 special
    /// screens, 44 the performance debugger, the bus's passengers, the mining product's terrain and cargo), in an exercise
    /// loaded behind the licence check.
    /// </summary>
    public class ExerciseWorldTests : IDisposable
    {
        public void Dispose()
        {
            PlayerWorld.DestroyRoots();
            PlayerWorld.DestroyProjectContext();
            FrameLoop.Reset();
            PlayerWorld.StartedWith(null);
        }

        /// <summary>
        /// The starting scene holds one performance debugger, which starts hidden with its VR debugger and listens to the
        /// input service for the action that opens it; beside it its FPS counter, hidden until its hotkey shows it, which the
        /// FPS window (opened from the station's saved layout) logs.
        /// </summary>
        [Fact]
        public void TheStartingScenesPerformanceDebuggerStartsHiddenAndItsFpsWindowLogsTheCounterItsHotkeyShows()
        {
            Application.dataPath = Player.Program.FindDataPath();
            FENVENIA.FileManager.FileWriterUtils.CreateFile("PQPerformanceLayout", "pdlt");
            FENVENIA.FileManager.FileWriterUtils.Write((int)FENVENIA.PerformanceDebugger.Windows.WindowsID.Id.FPS);
            FENVENIA.FileManager.FileWriterUtils.Write(new Rect(10f, 10f, 10f, 10f));
            FENVENIA.FileManager.FileWriterUtils.Write(Color.white);
            FENVENIA.FileManager.FileWriterUtils.CloseFile();
            try
            {
                PlayerWorld.StartToLicenceCheck();

                FENVENIA.PerformanceDebugger.Windows.PerformanceDebuggerManager debugger = Assert.Single(UnityEngine.Object.FindObjectsOfType<FENVENIA.PerformanceDebugger.Windows.PerformanceDebuggerManager>());
                Assert.False(debugger.enabled);
                Assert.False(debugger.vrpd.activeSelf);
                // Injected by the starting scene's context: it listens to the input service for its action.
                Assert.NotNull(Player.SceneBuilder.Get(debugger, "inputService"));

                CodeStage.AdvancedFPSCounter.AFPSCounter counter = debugger.GetComponent<FENVENIA.PerformanceDebugger.Windows.PerformanceFPSManager>().afps;
                Assert.False(counter.enabled);
                ProjectContext.Instance.Container.Resolve<FalseEventsControllerForRewired>().ThrowsAction(RewiredActions.Debug_FPSDisplay);
                FrameLoop.Run(30);
                Assert.True(counter.enabled);
                Assert.True(debugger.IsOpen(FENVENIA.PerformanceDebugger.Windows.WindowsID.Id.FPS));
                // The program's end closes the window and its logs.
                UnityEngine.Object.DestroyImmediate(debugger.gameObject);
                string[] log = File.ReadAllLines("Temp/FpsMemory/FpsLog.csv");
                Assert.Equal("Current;Average;", log[0]);
                Assert.True(int.Parse(log.Last().Split(';')[0]) > 0, string.Join("|", log));
            }
            finally
            {
                File.Delete(FENVENIA.FileManager.FileUtils.Path("PQPerformanceLayout", "pdlt"));
                Directory.Delete("Temp/FpsMemory", true);
            }
        }

        /// <summary>
        /// Testland's traffic: the factory makes the setting's 40 Focus cars, the exercise's intensity (50 %) keeps half of
        /// them as the spawner's amount, and the cars on the road (at most that amount) stand on Testland's lanes, each on a
        /// reserved lane point, facing along the lane; they drive along it at its speed, and a car at a lane's end takes
        /// the lane it turns into.
        /// </summary>
        [Fact]
        public void TheExercisesTrafficIntensityPutsItsShareOfCarsOnTestlandsLanesAndTheyDriveAlongThem()
        {
            DiContainer scene = PlayerWorld.LoadExercise("FREE_PRACTICE", ("TRAFFIC_INTENSITY", "50"));
            ITrafficService traffic = scene.Resolve<ITrafficService>();
            TSLaneInfo[] lanes = UnityEngine.Object.FindObjectOfType<TSMainManager>().lanes;

            List<TSTrafficAI> onTheRoad = traffic.TrafficSpawner.trafficCars.Where(c => c.gameObject.activeInHierarchy).ToList();
            Assert.Equal(40, traffic.TrafficSpawner.trafficCars.Count());
            Assert.Equal(20, traffic.TrafficSpawner.Amount);
            // Cars too close to another (or to the user) are left parked.
            Assert.InRange(onTheRoad.Count, 1, 20);
            Assert.All(onTheRoad, car =>
            {
                JALTALORTrafficNavigator navigation = car.GetComponent<JALTALORTrafficNavigator>();
                TSPoints point = lanes[navigation.currentLane].points[navigation.currentWaypoint];
                Assert.Same(car, point.carwhoReserved);
                Assert.Equal(point.point.x, car.transform.position.x, 3);
                Assert.Equal(navigation.currentLane == 0 ? Vector3.forward : Vector3.back, car.transform.forward);
            });

            JALTALORTrafficAI driving = (JALTALORTrafficAI)onTheRoad[0];
            JALTALORTrafficAI turning = (JALTALORTrafficAI)onTheRoad[1];
            Vector3 start = driving.transform.position;
            int lane = driving.GetComponent<JALTALORTrafficNavigator>().currentLane;
            traffic.TrafficSpawner.AddCarAtPositionWithRotation(turning, lanes[0].points[199].point, Quaternion.identity, 0, 199);
            FrameLoop.Run(60);

            // A second at the lane's 14 m/s, along the lane.
            Assert.Equal(start.x, driving.transform.position.x, 3);
            Assert.Equal(lane == 0 ? 14f : -14f, driving.transform.position.z - start.z, 0);
            Assert.Equal(14f, driving.CarSpeed, 1);
            Assert.Equal(1, turning.GetComponent<JALTALORTrafficNavigator>().currentLane);
            Assert.Equal(-1f, turning.transform.forward.z, 3);
        }

        /// <summary>
        /// The bus exercise: the bus's passenger service starts in the product's scene order, and a passenger's request for
        /// the next stop (the bus away from any stop) is taken: passengers sit on the bus for it; at the stop they alight
        /// and those waiting board. The instructor's Passenger buttons ask the stop for a passenger in a wheelchair (374)
        /// and for one waiting at it (376): after the common passengers, the bus leaving the stop before the driver extends
        /// the ramp ends the flow, the requests kept; back at the stop, with the ramp extended, the one on the bus alights and
        /// the one waiting boards.
        /// </summary>
        [Fact]
        public void OnTheBusAPassengerRequestsTheNextStop()
        {
            DiContainer scene = PlayerWorld.LoadExercise("BUS_PRACTICE");
            IPassengersService passengers = scene.Resolve<IPassengersService>();
            List<TellaDor.Services.Passengers.PassengerType> requests = new List<TellaDor.Services.Passengers.PassengerType>();
            passengers.OnUnboardPassengersRequest += requests.Add;

            passengers.RequestBusStop(TellaDor.Services.Passengers.PassengerType.Common);

            Assert.IsType<TellaDor.Services.Passengers.PassengersService>(passengers);
            Assert.True(passengers.IsStopRequested(TellaDor.Services.Passengers.PassengerType.Common));
            Assert.Equal(new[] { TellaDor.Services.Passengers.PassengerType.Common }, requests);
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<TellaDor.Services.Passengers.Passenger>());
            UnityEngine.Networking.NetworkClient instructor = NetworkTests.Instructor(ProjectContext.Instance.Container.Resolve<INetworkService>());
            instructor.Send((short)NetMessageType.PI_EVENT, new TellaDor.Services.Network.Messages.PIEventNetMessage(RewiredActions.Passenger_StopRequestedByHandicapped));
            instructor.Send((short)NetMessageType.PI_EVENT, new TellaDor.Services.Network.Messages.PIEventNetMessage(RewiredActions.Passenger_UploadRequestedByHandicapped));
            Assert.True(FrameLoop.RunUntil(() => requests.Count == 2, 20));
            Assert.Equal(TellaDor.Services.Passengers.PassengerType.Handicapped, requests[1]);
            // The bus's passengers are heard in it (its crowd).
            Assert.Contains(AkSoundEngine.GetIDFromString("Crowd_Bus_In"), DrivingTests.Playing(UnityEngine.Object.FindObjectOfType<TellaDor.Services.Audio.Managers.BusAudioManager>().gameObject));

            // Someone waits at the stop; the driver drives to it, stops in its area and opens the front door: those who
            // asked alight, those waiting board, the flow ends; the door closed, the bus goes on.
            passengers.UploadRequested(TellaDor.Services.Passengers.PassengerType.Common);
            VehicleDynamics.IVehicle bus = scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
            PlayMakerFSM flow = PlayMakerFSM.FsmList.Single(f => f.FsmName == "FlowPassenger");
            List<string> steps = new List<string>();
            passengers.OnUnboardingCompleted += t => steps.Add("alighted " + t);
            passengers.OnBoardingCompleted += t => steps.Add("boarded " + t);
            passengers.OnFinishFlow += () => steps.Add("flow ended");
            VehiclePhysics.VehicleBase physics = PlayerWorld.StartDriving(scene);
            Assert.True(FrameLoop.RunUntil(() => physics.transform.position.z > 82f, 1200));
            PlayerWorld.Hold("Vehicle_Throttle", 0f);
            PlayerWorld.Hold("Vehicle_Brake", 1f);
            Assert.True(FrameLoop.RunUntil(() => bus.VehicleRigidbody.SpeedInKilometersPerHour() < 0.1f, 1200));
            Assert.Equal("In Bus Stop", flow.ActiveStateName);
            PressDoorButton();
            Assert.True(bus.GetInteriorComponent<VehicleDynamics.IDoorCollection>().IsMainDoorOpen());
            // The flow waits for the ramp; those who alighted walked to the stop's places.
            Assert.True(FrameLoop.RunUntil(() => flow.ActiveStateName == "Extend Ramp", 300));
            TellaDor.Services.Passengers.BusStopPassengersDescriptor stop = UnityEngine.Object.FindObjectOfType<TellaDor.Services.Passengers.BusStopPassengersDescriptor>();
            TellaDor.Services.Passengers.PassengersDescriptor onBus = scene.Resolve<IVehicleService>().MainVehicle.GetComponentInVehicle<TellaDor.Services.Passengers.PassengersDescriptor>();
            TellaDor.Services.Passengers.Passenger[] all = UnityEngine.Object.FindObjectsOfType<TellaDor.Services.Passengers.Passenger>();
            Assert.Contains(all, p => stop.unboardPassengers.Any(place => place.Type == TellaDor.Services.Passengers.PassengerType.Common && Vector3.Distance(p.transform.position, place.transform.position) < 0.1f));
            // Driven on before the ramp is extended, the bus leaves the stop: the flow ends, the wheelchair requests kept for
            // the next visit. The bus backs up and drives to the stop again.
            PressDoorButton();
            Drive(scene, RewiredActions.Gearbox_Drive, () => flow.ActiveStateName == "Wait Bus Stop");
            Assert.Equal(new[] { "alighted Common", "boarded Common", "flow ended" }, steps);
            Assert.True(passengers.AnyRequest());
            Assert.True(passengers.IsStopRequested(TellaDor.Services.Passengers.PassengerType.Handicapped));
            steps.Clear();
            Drive(scene, RewiredActions.Gearbox_Reverse, () => physics.transform.position.z < 40f);
            Drive(scene, RewiredActions.Gearbox_Drive, () => physics.transform.position.z > 86f);
            Assert.Equal("In Bus Stop", flow.ActiveStateName);
            PressDoorButton();
            // The stop requires the ramp: the driver holds the secondary doors' button, which opens them and extends it.
            PlayerWorld.Hold("Special_Systems_SecondaryDoors", 1f);
            Assert.True(FrameLoop.RunUntil(() => bus.GetInteriorComponent<VehicleDynamics.IRampControl>().IsExtending, 180));
            PlayerWorld.Hold("Special_Systems_SecondaryDoors", 0f);
            Assert.True(FrameLoop.RunUntil(() => steps.Contains("flow ended"), 900));
            Assert.Equal(new[] { "alighted Handicapped", "boarded Handicapped", "flow ended" }, steps);
            Assert.Equal("Wait Bus Stop", flow.ActiveStateName);
            Assert.False(passengers.AnyRequest());
            // The one in a wheelchair who alighted went to the stop's wheelchair place; the one waiting in one to the bus's.
            all = UnityEngine.Object.FindObjectsOfType<TellaDor.Services.Passengers.Passenger>();
            Assert.All(stop.unboardPassengers.Concat(onBus.boardPassengers).Where(place => place.Type == TellaDor.Services.Passengers.PassengerType.Handicapped),
                place => Assert.Contains(all, p => p.GetComponentInChildren<TellaDor.Services.Passengers.PassengerDescriptor>().WheelChair != null && Vector3.Distance(p.transform.position, place.transform.position) < 0.1f));
            // A short press retracts the ramp and closes the secondary doors.
            PressDoorButton("Special_Systems_SecondaryDoors");
            PressDoorButton();
            PlayerWorld.Hold("Vehicle_Brake", 0f);
            PlayerWorld.Hold("Vehicle_Throttle", 1f);
            Assert.True(FrameLoop.RunUntil(() => bus.VehicleRigidbody.SpeedInKilometersPerHour() > 5f, 600));
        }

        private static void PressDoorButton(string button = "Special_Systems_MainDoor")
        {
            PlayerWorld.Hold(button, 1f);
            FrameLoop.Run(2);
            PlayerWorld.Hold(button, 0f);
            FrameLoop.Run(2);
        }

        /// <summary>
        /// The mining product's loading practice ("player -Configuration_ProductModel CONSTRUSIM"): the wheel loader, driven
        /// ahead (the key, D, the throttle) into Mineland's pile, cuts it with its bucket (the pile's heights go down
        /// where the bucket went, once the particle solver has stepped, and stay where it did not) and takes the particles
        /// of the cut: their mass (at the sand's density) is the machine's load, which the scenery's cargo manager counts;
        /// the bucket curled back and the boom raised, which lifts the bucket, keep the load; tipped over the dumper's zone,
        /// the load is unloaded there and counted; driving with the handbrake pulled is counted as an infraction of the
        /// machine; a second load starts from the empty bucket, and a part of it tipped out of any zone is unloading in a
        /// wrong place (on the results screen), the rest counted in the dumper's zone after the first load.
        /// </summary>
        [Fact]
        public void TheWheelLoadersBucketDigsMinelandsPileAndItsLoadIsCounted()
        {
            PlayerWorld.DestroyProjectContext();
            PlayerWorld.StartedWith("-Configuration_ProductModel", "CONSTRUSIM");
            DiContainer scene = PlayerWorld.LoadExercise("LOADING_PRACTICE", ("SESSION_TIME", "45"));
            ISceneryCargoManager cargo = scene.Resolve<IDeformableTerrainsOperationsService>().GetCargoManager();
            TellaDor.Services.DeformableTerrains.DeformableTerrain pile = UnityEngine.Object.FindObjectOfType<TellaDor.Services.DeformableTerrains.DeformableTerrain>();
            Transform bucket = UnityEngine.Object.FindObjectOfType<TellaDor.Services.DeformableTerrains.TerrainModifier>().transform;

            PlayerWorld.StartDriving(scene);
            Assert.True(FrameLoop.RunUntil(() => bucket.position.z > 6f, 600));
            PlayerWorld.Hold("Vehicle_Throttle", 0f);
            FrameLoop.Run(5);

            // The pile is 1 m high; the bucket's bottom, at the ground, cut it on its way (x = 0, 1 m into the pile), not
            // beside it (x = 6).
            pile.GetSampleFromPosition(0f, 5.5f, out int x, out int z, out _, out _);
            Assert.InRange(pile.GetHeight(x, z, false, true), 0f, 0.3f);
            pile.GetSampleFromPosition(6f, 5.5f, out x, out z, out _, out _);
            Assert.Equal(1f, pile.GetHeight(x, z, false, true), 3);
            // The load is the mass of what the bucket took, at most what went from the pile (1600 kg/m3, 0.5 m samples).
            float dug = Enumerable.Range(0, 33 * 33).Sum(i => 1f - pile.GetHeight(i % 33, i / 33, false, true)) * 0.25f * 1600f;
            Assert.InRange(cargo.CargoInVehicle, 1f, dug);
            Assert.Contains(AkSoundEngine.GetIDFromString("Sholve_In_On"), DrivingTests.Playing(scene.Resolve<IVehicleService>().MainVehicle.Model3D));

            // Driven on past the pile to the dumper's zone and stopped, the loader curls its bucket back fully (the bucket's
            // axis) and raises its boom (the boom's axis), which lifts the bucket over the dumper: both keep the load. The
            // bucket tipped forward (its axis the other way), its load goes into the zone, which the scenery's cargo manager
            // counts (in tons) as unloaded on the dumper once the bucket is empty.
            UnloadZoneContainer dumper = UnityEngine.Object.FindObjectOfType<UnloadZoneContainer>();
            PlayerWorld.Hold("Vehicle_Throttle", 1f);
            Assert.True(FrameLoop.RunUntil(() => bucket.position.z > 21f, 600));
            PlayerWorld.Hold("Vehicle_Throttle", 0f);
            PlayerWorld.Hold("Vehicle_Brake", 1f);
            FrameLoop.Run(60);
            float load = cargo.CargoInVehicle, ground = bucket.position.y;
            VehiclePhysics.Specialized.WheelLoaderControl control = UnityEngine.Object.FindObjectOfType<VehiclePhysics.Specialized.WheelLoaderControl>();
            Raise("Machinery_Bucket", () => control.bucketPosition);
            Assert.Equal(load, cargo.CargoInVehicle);
            Raise("Machinery_Boom", () => control.boomPosition);
            Assert.InRange(bucket.position.y - ground, 2.5f, 3.5f);
            Assert.Equal(load, cargo.CargoInVehicle);
            PlayerWorld.Hold("Machinery_Bucket", -1f);
            Assert.True(FrameLoop.RunUntil(() => cargo.SandUnloadedOnDumper > 0f, 600));
            PlayerWorld.Hold("Machinery_Bucket", 0f);
            Assert.Equal(0f, cargo.CargoInVehicle);
            Assert.Equal(load, dumper.GetCargo(), 1);
            Assert.Equal(load / 1000f, cargo.SandUnloadedOnDumper, 2);

            // Driving off with the handbrake pulled is one of the machine's infractions: it is counted; digging in the
            // pile's loading area was not unloading in a wrong place.
            TellaDor.Services.Infraction.IInfractionService infractions = scene.Resolve<TellaDor.Services.Infraction.IInfractionService>();
            PlayerWorld.Hold("Vehicle_Brake", 0f);
            PlayerWorld.Hold("Vehicle_Handbrake", 1f);
            PlayerWorld.Hold("Vehicle_Throttle", 1f);
            Assert.True(FrameLoop.RunUntil(() => infractions.Count(TellaDor.Services.Infraction.InfractionId.HandBrake) > 0, 120));
            Assert.Equal(0, infractions.Count(TellaDor.Services.Infraction.InfractionId.UnloadInWrongPlace));

            // The bucket curled back past where it began and the boom lowered, the bucket is at the ground again.
            PlayerWorld.Hold("Vehicle_Handbrake", 0f);
            PlayerWorld.Hold("Vehicle_Throttle", 0f);
            PlayerWorld.Hold("Machinery_Bucket", 1f);
            Assert.True(FrameLoop.RunUntil(() => control.bucketPosition > control.startBucketPosition, 120));
            PlayerWorld.Hold("Machinery_Bucket", 0f);
            PlayerWorld.Hold("Machinery_Boom", -1f);
            Assert.True(FrameLoop.RunUntil(() => bucket.position.y < ground + 0.05f, 600));
            PlayerWorld.Hold("Machinery_Boom", 0f);

            // Backed through the pile with the wheel turned a while, the bucket takes a second load from a strip not yet
            // cut, from the empty bucket on. Out of the loading area, a part of it tipped from the raised boom onto the
            // ground is unloading in a wrong place; the rest, carried to the dumper's zone, is counted there after the first load.
            Quaternion heading = bucket.rotation;
            PlayerWorld.Hold("Vehicle_Wheel", 0.5f);
            Drive(scene, RewiredActions.Gearbox_Reverse, () => Quaternion.Angle(heading, bucket.rotation) > 8f);
            PlayerWorld.Hold("Vehicle_Wheel", 0f);
            Drive(scene, RewiredActions.Gearbox_Reverse, () => cargo.CargoInVehicle > 0f);
            Assert.InRange(cargo.CargoInVehicle, 1f, load / 2f);
            Drive(scene, RewiredActions.Gearbox_Reverse, () => bucket.position.z < 2f);
            float second = cargo.CargoInVehicle;
            Raise("Machinery_Boom", () => control.boomPosition);
            PlayerWorld.Hold("Machinery_Bucket", -1f);
            Assert.True(FrameLoop.RunUntil(() => cargo.CargoInVehicle < second, 120));
            PlayerWorld.Hold("Machinery_Bucket", 1f);
            Assert.True(FrameLoop.RunUntil(() => control.bucketPosition > control.startBucketPosition, 120));
            PlayerWorld.Hold("Machinery_Bucket", 0f);
            Assert.Equal(1, infractions.Count(TellaDor.Services.Infraction.InfractionId.UnloadInWrongPlace));
            float rest = cargo.CargoInVehicle;
            Drive(scene, RewiredActions.Gearbox_Drive, () => bucket.position.z > 21f);
            PlayerWorld.Hold("Machinery_Bucket", -1f);
            Assert.True(FrameLoop.RunUntil(() => cargo.SandUnloadedOnDumper > load / 1000f, 600));
            Assert.InRange(rest, 1f, second - 1f);
            Assert.Equal(load + rest, dumper.GetCargo(), 1);
            Assert.Equal((load + rest) / 1000f, cargo.SandUnloadedOnDumper, 2);
            // The raised bucket hovers in the dumper's zone, which it does not hit: neither tip was a collision.
            Assert.Equal(0, infractions.Count(TellaDor.Services.Infraction.InfractionId.Collision));

            // At the exercise's end the results screen shows the unloading in a wrong place among the efficiency errors.
            TellaDor.Services.IGUIService gui = ProjectContext.Instance.Container.Resolve<TellaDor.Services.IGUIService>();
            Assert.True(FrameLoop.RunUntil(() => StartTests.Screen(gui) == "ResultsScreen(Clone)", 60 * 60));
            StartTests.Row(gui, "Efficiency").OnPointerClick(null);
            Assert.Equal("x1", StartTests.Row(gui, "Unloading in the wrong place").SelectionValueLabel.text);
        }

        /// <summary>
        /// A load cycle of the loading practice keeps the largest share of the bucket that its load filled: 3 t taken (0.6
        /// of the 5 t bucket, as the bucket's cargo manager sets its container to the mass it counts), 2 t spilt, 1 t more
        /// taken and the rest tipped out close one cycle whose largest share is 0.6.
        /// </summary>
        [Fact]
        public void ALoadCycleKeepsTheLargestShareOfTheBucketThoughPartOfTheLoadWasSpiltAndMoreTaken()
        {
            PlayerWorld.DestroyProjectContext();
            PlayerWorld.StartedWith("-Configuration_ProductModel", "CONSTRUSIM");
            DiContainer scene = PlayerWorld.LoadExercise("LOADING_PRACTICE", ("SESSION_TIME", "45"));
            IDeformableTerrainsOperationsService terrain = scene.Resolve<IDeformableTerrainsOperationsService>();
            VehicleCargoContainer bucket = UnityEngine.Object.FindObjectOfType<VehicleCargoContainer>();

            bucket.SetCargo(3000f);
            bucket.SetCargo(1000f);
            bucket.SetCargo(2000f);
            bucket.SetCargo(0f);
            Assert.True(FrameLoop.RunUntil(() => terrain.GetLoadCycles().Count == 1, 300));

            LoadCycle cycle = terrain.GetLoadCycles()[0];
            Assert.Equal(3000f, cycle.MaxPayload);
            Assert.Equal(0.6f, cycle.MaxCargoRatio, 3);
        }

        /// <summary>
        /// Holds the loader's axis of that action up until its position is at the top.
        /// </summary>
        private static void Raise(string action, Func<float> position)
        {
            PlayerWorld.Hold(action, 1f);
            Assert.True(FrameLoop.RunUntil(() => position() > 0.99f, 600));
            PlayerWorld.Hold(action, 0f);
        }

        /// <summary>
        /// Stops the loader with the brake, throws the gear stick's position (a scripted event) and drives with the
        /// throttle until the condition holds; then stops it again.
        /// </summary>
        private static void Drive(DiContainer scene, int gear, Func<bool> until)
        {
            VehiclePhysics.VehicleBase physics = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.VehicleBase;
            PlayerWorld.Hold("Vehicle_Throttle", 0f);
            PlayerWorld.Hold("Vehicle_Brake", 1f);
            Assert.True(FrameLoop.RunUntil(() => Mathf.Abs(physics.speed) < 0.1f, 300));
            scene.Resolve<FalseEventsControllerForRewired>().ThrowsAction(gear);
            PlayerWorld.Hold("Vehicle_Brake", 0f);
            PlayerWorld.Hold("Vehicle_Throttle", 1f);
            Assert.True(FrameLoop.RunUntil(until, 900));
            PlayerWorld.Hold("Vehicle_Throttle", 0f);
            PlayerWorld.Hold("Vehicle_Brake", 1f);
            Assert.True(FrameLoop.RunUntil(() => Mathf.Abs(physics.speed) < 0.1f, 300));
        }

        /// <summary>
        /// Under the exercise's heavy rain the road has its wet grip, and the sun gives it back its dry grip.
        /// </summary>
        [Fact]
        public void HeavyRainTakesTheRoadsGripAndTheSunGivesItBack()
        {
            DiContainer scene = PlayerWorld.LoadExercise("FREE_PRACTICE", ("WEATHER_TYPE", "RAINY"), ("WEATHER_INTENSITY", "HIGH"));
            ExtendedGroundMaterialManager ground = ((Component)scene.Resolve<IPhysicEnvironmentService>()).GetComponentInChildren<ExtendedGroundMaterialManager>();
            Func<float> grip = () => ground.GetGroundMaterial(ground.GetExtendedGroundMaterial("Asphalt").physicMaterial).grip;

            float underRain = grip();
            scene.Resolve<IEnvironmentService>().SetModifier(EnvironmentParams.TWeather.SUNNY);

            Assert.Equal(0.5f, underRain, 3);
            Assert.Equal(1f, grip(), 3);
        }

        /// <summary>
        /// TM_YARD (its vehicle and weather as the free practice's) loads its scene and its vehicle; its start script's
        /// message (the text of its locution) shows on the in-game screen's indications panel; a video of the exercise's
        /// folder shows on the special screen, which hides itself when the video has played.
        /// </summary>
        [Fact]
        public void TmYardLoadsItsSceneItsScriptsMessageShowsOnTheInGamePanelAndAVideoOfItsFolderShowsUntilItHasPlayed()
        {
            string path = Path.Combine(Player.Program.FindDataPath(), "StreamingAssets", "TrainingManager", "TM_YARD", "TM_YARD.tm");
            DiContainer scene = PlayerWorld.LoadExercise(path);
            ISpecialScreenService screens = scene.Resolve<ISpecialScreenService>();
            Assert.True(scene.Resolve<IVehicleService>().IsServiceReady);
            TellaDor.HUD.HDES_IG_IndicationsPanel indications = UnityEngine.Object.FindObjectOfType<TellaDor.HUD.HDES_IG_IndicationsPanel>();
            Assert.True(FrameLoop.RunUntil(() => indications.indicationBody.alpha == 1f, 120));
            Assert.Equal("Welcome to the yard", indications.indicationText.text);

            screens.ShowScreen(SpecialScreenID.Video, 0f, 0f, 640f, 360f, "intro.mp4");
            VideoScreen video = UnityEngine.Object.FindObjectOfType<VideoScreen>();
            bool shown = video.gameObject.activeInHierarchy;
            UnityEngine.Video.VideoPlayer player = video.GetComponent<UnityEngine.Video.VideoPlayer>();
            FrameLoop.Run(3);

            Assert.True(shown);
            Assert.StartsWith("File://" + Application.streamingAssetsPath + "/TrainingManager/", player.url);
            Assert.EndsWith("TM_YARD/videos/intro.mp4", player.url);
            Assert.Null(UnityEngine.Object.FindObjectOfType<VideoScreen>());
        }
    }
}
