using System.Linq;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// Driving in the free-practice exercise loaded behind the licence check (PlayerWorld.LoadExercise): input fed as the
    /// project's own controllers feed it reaches the truck, the truck moves, and the exercise computes from the drive.
    /// </summary>
    public class DrivingTests
    {
        [Fact]
        public void TheKeyTheDriveStickThePedalsAndTheWheelFedThroughTheProjectsControllersStartMoveTurnAndStopTheTruck()
        {
            // A moderate wind blows the way the truck heads (north): its drag pushes the truck's body, of a truck's mass.
            DiContainer scene = PlayerWorld.LoadExercise("FREE_PRACTICE", ("SESSION_TIME", "1800"), ("WIND_INTENSITY", "MODERATE"), ("WIND_DIRECTION", "NORTH"));
            VehiclePhysics.VehicleBase physics = PlayerWorld.StartDriving(scene);
            // The wheels rest on the ground: the suspension settles (then the force-feedback connection sends its values; this
            // station has no platform or force-feedback device, so they go to the output services that stand for none).
            VehicleDynamics.Sensor.ISensorController sensors = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.Sensor.ISensorController>();
            Assert.True(FrameLoop.RunUntil(() => sensors.IsSuspensionStable, 120));
            Vector3 start = physics.transform.position;
            FrameLoop.Run(120);

            // The truck moves in D at a truck's pace with the wind behind it, and the data bus (which the speedometer reads)
            // shows the gear and the speed.
            IDataBusService bus = scene.Resolve<IDataBusService>();
            Assert.Equal((int)VehiclePhysics.Gearbox.AutomaticGear.D, System.Convert.ToInt32(bus.Read(DataBusKey.AutomaticGear).Value));
            Assert.True(scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.GetInteriorComponent<IDragForce>().Force.z > 0f);
            Assert.InRange(physics.speed, 2f, 10f);
            Assert.True((physics.transform.position - start).magnitude > 2f);
            Assert.Equal(physics.speed * 3.6f, System.Convert.ToSingle(bus.Read(DataBusKey.Velocity).Value), 0.5f);

            // The automatic gearbox shifts up as the engine's rpm follow the wheels, and (below) down as the brake slows the truck.
            System.Func<int> gear = () => System.Convert.ToInt32(bus.Read(DataBusKey.Gear).Value);
            Assert.Equal(1, gear());
            Assert.True(FrameLoop.RunUntil(() => gear() == 2, 600));
            Assert.True(System.Convert.ToSingle(bus.Read(DataBusKey.RPM).Value) < 2000f);

            // The wheel turns the truck; then the brake stops it.
            Quaternion heading = physics.transform.rotation;
            PlayerWorld.Hold("Vehicle_Wheel", 0.5f);
            FrameLoop.Run(60);
            Assert.True(Quaternion.Angle(heading, physics.transform.rotation) > 5f);
            PlayerWorld.Hold("Vehicle_Throttle", 0f);
            // A touch of the brake (5%) is not braking in movement (over 10%); the full brake is.
            PlayerWorld.Hold("Vehicle_Brake", 0.05f);
            FrameLoop.Run(2);
            Assert.False(sensors.BrakeInMovement);
            PlayerWorld.Hold("Vehicle_Brake", 1f);
            FrameLoop.Run(2);
            Assert.True(sensors.BrakeInMovement);
            Assert.True(FrameLoop.RunUntil(() => physics.speed < 0.1f, 300));
            Assert.Equal(1, gear());

            // The camera starts in the cab, on the driver's pivot. The external cameras' buttons take it to the truck's pivots
            // of their kind, from where it follows the truck driven again; the driving camera's puts it back.
            IAWSCameraService cameras = scene.Resolve<IAWSCameraService>();
            Transform truck = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Model3D.transform;
            Assert.Equal(truck.Find("DrivingPivot").position, cameras.MainCamera.position);
            PlayerWorld.Hold("Vehicle_Brake", 0f);
            PlayerWorld.Hold("Vehicle_Throttle", 1f);
            foreach ((string button, string pivot) in new[] { ("Camera_External", "Behind"), ("Camera_External", "Front"), ("Camera_Driving", "DrivingPivot") })
            {
                PlayerWorld.Hold(button, 1f);
                Assert.True(FrameLoop.RunUntil(() => cameras.CurrentPivot != null && cameras.CurrentPivot.name == pivot, 10), button);
                PlayerWorld.Hold(button, 0f);
                Assert.Contains(cameras.CurrentPivot.transform, truck.GetComponentsInChildren<Transform>());
                Vector3 from = truck.position;
                Assert.True(FrameLoop.RunUntil(() => (cameras.CurrentPivot.transform.position - cameras.MainCamera.position).magnitude < 0.1f && (truck.position - from).magnitude > 5f, 300), pivot);
            }

            // From the driver's view the traffic camera's button takes the camera off the pivot: it trails the turning truck
            // 25 m behind and 12 m above it, its heading lagging the truck's by the turn's rate over its rotation damping (3).
            PlayerWorld.Hold("Camera_Traffic", 1f);
            Assert.True(FrameLoop.RunUntil(() => cameras.CurrentPivot.name == "Traffic", 10));
            PlayerWorld.Hold("Camera_Traffic", 0f);
            FrameLoop.Run(60);
            (float yaw, float time) = (truck.eulerAngles.y, Time.time);
            FrameLoop.Run(20);
            float rate = Mathf.DeltaAngle(yaw, truck.eulerAngles.y) / (Time.time - time);
            Vector3 behind = truck.position - cameras.MainCamera.position;
            Assert.Null(cameras.MainCamera.parent);
            Assert.Equal(25f, new Vector3(behind.x, 0f, behind.z).magnitude, 2);
            Assert.Equal(-12f, behind.y, 2);
            Assert.Equal(rate / 3f, Mathf.DeltaAngle(cameras.MainCamera.eulerAngles.y, truck.eulerAngles.y), 1.5f);

            // The logic camera's scene camera, which moves with it, is the culling system's.
            Assert.Equal(cameras.MainCamera, Assert.Single(Object.FindObjectOfType<Core.CullingSystem.CullingManager>().Cameras).transform.parent.parent.parent);

            // The performance debugger's cameras window (opened with its button) lists the scene's cameras: the HUD's and that one.
            FENVENIA.PerformanceDebugger.Windows.PerformanceDebuggerManager debugger = Object.FindObjectOfType<FENVENIA.PerformanceDebugger.Windows.PerformanceDebuggerManager>();
            debugger.GetType().GetMethod("SwitchWindow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(debugger, new object[] { FENVENIA.PerformanceDebugger.Windows.WindowsID.Id.Cameras });
            FrameLoop.Step();
            Camera[] listed = (Camera[])Player.SceneBuilder.Get(debugger.GetComponentInChildren<FENVENIA.PerformanceDebugger.Windows.CamerasWindow>(), "allCameras");
            Assert.Equal(new[] { "Camera_0", "HUDCamera" }, listed.Select(camera => camera.name).OrderBy(name => name));
        }

        [Fact]
        public void AManualTruckIsDrivenInFirstAndSecondGearWithTheClutch()
        {
            DiContainer scene = PlayerWorld.LoadExercise("FREE_PRACTICE", ("SESSION_TIME", "1800"), ("TRANSMISSION_TYPE", "MANUAL"));
            VehiclePhysics.VehicleBase physics = PlayerWorld.StartDriving(scene);
            IDataBusService bus = scene.Resolve<IDataBusService>();
            System.Func<int> gear = () => System.Convert.ToInt32(bus.Read(DataBusKey.Gear).Value);

            // In neutral the throttle only revs the engine; with the clutch down the stick's first gear engages and the
            // truck stays until the clutch comes up.
            FrameLoop.Run(30);
            Assert.Equal(0, gear());
            Assert.True(physics.speed < 0.1f);
            PlayerWorld.Hold("Vehicle_Clutch", 1f);
            PlayerWorld.Hold("Gearbox_Gear1", 1f);
            Assert.True(FrameLoop.RunUntil(() => gear() == 1, 10));
            FrameLoop.Run(30);
            Assert.True(physics.speed < 0.1f);
            PlayerWorld.Hold("Vehicle_Clutch", 0f);
            FrameLoop.Run(60);
            float first = physics.speed;
            Assert.True(first > 1f, first.ToString());

            // The stick out of gear and the shift up with the clutch down take second gear, in which the truck drives on.
            PlayerWorld.Hold("Vehicle_Clutch", 1f);
            PlayerWorld.Hold("Gearbox_Gear1", 0f);
            PlayerWorld.Hold("Gearbox_GearShiftUp", 1f);
            Assert.True(FrameLoop.RunUntil(() => gear() == 2, 10));
            PlayerWorld.Hold("Gearbox_GearShiftUp", 0f);
            PlayerWorld.Hold("Vehicle_Clutch", 0f);
            FrameLoop.Run(120);
            Assert.Equal(2, gear());
            Assert.True(physics.speed > first + 1f, physics.speed.ToString());

            // The stick into neutral with the clutch up and left there: resting in neutral is no wrong gear shift.
            IInfractionService infractions = scene.Resolve<IInfractionService>();
            int wrongShifts = infractions.Count(InfractionId.WrongGearShift);
            PlayerWorld.Hold("Gearbox_GearN", 1f);
            Assert.True(FrameLoop.RunUntil(() => gear() == 0, 10));
            FrameLoop.RunFor(3f);
            Assert.Equal(wrongShifts, infractions.Count(InfractionId.WrongGearShift));
        }

        [Fact]
        public void StartingAndDrivingTheTruckPostItsEngineSoundsAndItsRpmToTheSoundEngine()
        {
            DiContainer scene = PlayerWorld.LoadExercise("FREE_PRACTICE", ("SESSION_TIME", "1800"));
            GameObject truck = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Model3D;
            int type = 0;
            // The key at start cranks the engine: its starter's sound posts before the engine runs and plays its run sound.
            System.Collections.Generic.List<uint> posted = new System.Collections.Generic.List<uint>();
            System.Action listen = () => posted.AddRange(Playing(truck).Except(posted));
            FrameLoop.OnEndOfFrame += listen;
            try { PlayerWorld.StartDriving(scene); } finally { FrameLoop.OnEndOfFrame -= listen; }
            Assert.InRange(posted.IndexOf(AkSoundEngine.GetIDFromString("Motor_In")), 0, posted.IndexOf(AkSoundEngine.GetIDFromString("Motor_On")) - 1);

            // The running engine plays on the truck, the gear it takes in D sounds, and the throttle's rpm and the speed are
            // its parameters; off the throttle the rpm falls.
            Assert.True(FrameLoop.RunUntil(() => Playing(truck).Contains(AkSoundEngine.GetIDFromString("Marcha_In")), 60));
            Assert.Contains(AkSoundEngine.GetIDFromString("Motor_On"), Playing(truck));
            FrameLoop.Run(60);
            AkSoundEngine.GetRTPCValue("Rpm", null, 0, out float driving, ref type);
            AkSoundEngine.GetRTPCValue("Velocity", truck, 0, out float speed, ref type);
            Assert.True(speed > 0f);
            PlayerWorld.Hold("Vehicle_Throttle", 0f);
            FrameLoop.Run(60);
            AkSoundEngine.GetRTPCValue("Rpm", null, 0, out float idle, ref type);
            Assert.True(driving > idle, idle + " " + driving);

            // The key off stops the engine: its stop sound plays in place of its run.
            PlayerWorld.Hold("Vehicle_Key1", 0f);
            Assert.True(FrameLoop.RunUntil(() => Playing(truck).Contains(AkSoundEngine.GetIDFromString("Motor_Off")), 60));
            Assert.DoesNotContain(AkSoundEngine.GetIDFromString("Motor_On"), Playing(truck));
        }

        [Fact]
        public void ARainyDriveTheInstructorsNoFuelAndACollisionPostTheirSoundsThroughTheScenesAudio()
        {
            DiContainer scene = PlayerWorld.LoadExercise("FREE_PRACTICE", ("SESSION_TIME", "1800"), ("WEATHER_TYPE", "RAINY"), ("WEATHER_INTENSITY", "HIGH"));
            GameObject truck = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Model3D;
            // The rain's ambience plays from the weather's sources, which follow the truck.
            GameObject weather = Object.FindObjectOfType<TellaDor.Services.Audio.Managers.EnvironmentAudioManager>().gameObject;
            Assert.Same(truck.transform, weather.transform.parent);
            Assert.Contains(AkSoundEngine.GetIDFromString("Weather_On"), Playing(weather));
            // The infractions' notification sound is off by default: its manager is disabled.
            Assert.False(Object.FindObjectOfType<InfractionsAudioManager>().enabled);
            VehiclePhysics.VehicleBase physics = PlayerWorld.StartDriving(scene);

            // The truck turns onto the road beside the yard and stops across it: the traffic that comes runs into it, and the
            // collision sounds where they touch.
            PlayerWorld.Hold("Vehicle_Wheel", 1f);
            Assert.True(FrameLoop.RunUntil(() => physics.transform.forward.x > 0.95f, 1200), physics.transform.forward.ToString());
            PlayerWorld.Hold("Vehicle_Wheel", 0f);
            Assert.True(FrameLoop.RunUntil(() => physics.transform.position.x > 10f, 1200), physics.transform.position.ToString());
            PlayerWorld.Hold("Vehicle_Throttle", 0f);
            PlayerWorld.Hold("Vehicle_Brake", 1f);
            GameObject contact = GameObject.Find("Collision Sound Pivot");
            uint[] collisions = { AkSoundEngine.GetIDFromString("Collision_Low"), AkSoundEngine.GetIDFromString("Collision_Mid"), AkSoundEngine.GetIDFromString("Collision_Hard") };
            Assert.True(FrameLoop.RunUntil(() => Playing(contact).Intersect(collisions).Any(), 3600), physics.transform.position.ToString());

            // The instructor's no-fuel button (a PI event) cuts the running engine's fuel: the error panel's warning plays.
            UnityEngine.Networking.NetworkClient instructor = NetworkTests.Instructor(ProjectContext.Instance.Container.Resolve<INetworkService>());
            instructor.Send((short)NetMessageType.PI_EVENT, new TellaDor.Services.Network.Messages.PIEventNetMessage(RewiredActions.Breakdown_No_Fuel));
            Assert.True(FrameLoop.RunUntil(() => Playing(truck).Contains(AkSoundEngine.GetIDFromString("Piloto_Error")), 20));
        }

        [Fact]
        public void TheRocksLoopStopsWhenTheTruckSlowsDownOnRocksAndPlaysAgainWhenItSpeedsUpOnThem()
        {
            DiContainer scene = PlayerWorld.LoadExercise("FREE_PRACTICE", ("SESSION_TIME", "1800"));
            GameObject truck = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Model3D;
            VehiclePhysics.VehicleBase physics = PlayerWorld.StartDriving(scene);
            Assert.True(FrameLoop.RunUntil(() => physics.speed > 2f, 300));
            // The truck's wheels run over rocks (the ground's material under them, as the vehicle physics finds it), and the
            // terrains' sounds (with the truck's vehicle-physics audio, whose skid limits they read) are added to the scene.
            PhysicMaterial rocks = new PhysicMaterial("GravelRock");
            foreach (VehiclePhysics.VehicleBase.WheelState wheel in physics.wheelState)
            {
                wheel.groundMaterial = new VehiclePhysics.GroundMaterial { physicMaterial = rocks };
            }
            physics.gameObject.AddComponent<VehiclePhysics.VPAudio>();
            GameObject terrains = new GameObject("Terrains");
            terrains.AddComponent<TellaDor.Services.Audio.Managers.PickupTerrainsAudioManager>()._gravelRockMaterial = rocks;
            scene.InjectGameObject(terrains);
            uint ridging = AkSoundEngine.GetIDFromString("CarRidging_On");
            Assert.True(FrameLoop.RunUntil(() => Playing(truck).Contains(ridging), 10));

            // Braked to a stop on the rocks, the loop stops; off the brake and on the throttle over the same rocks, it plays again.
            PlayerWorld.Hold("Vehicle_Throttle", 0f);
            PlayerWorld.Hold("Vehicle_Brake", 1f);
            Assert.True(FrameLoop.RunUntil(() => physics.speed < 0.1f, 300));
            FrameLoop.Run(2);
            Assert.DoesNotContain(ridging, Playing(truck));
            PlayerWorld.Hold("Vehicle_Brake", 0f);
            PlayerWorld.Hold("Vehicle_Throttle", 1f);
            Assert.True(FrameLoop.RunUntil(() => physics.speed > 2f, 300));
            Assert.Contains(ridging, Playing(truck));
        }

        /// <summary>
        /// The events that the sound engine plays on an object.
        /// </summary>
        internal static uint[] Playing(GameObject gameObject)
        {
            uint count = 0;
            AkSoundEngine.GetPlayingIDsFromGameObject(gameObject, ref count, null);
            uint[] ids = new uint[count];
            AkSoundEngine.GetPlayingIDsFromGameObject(gameObject, ref count, ids);
            return System.Array.ConvertAll(ids, AkSoundEngine.GetEventIDFromPlayingID);
        }

        /// <summary>
        /// An exercise that starts in heavy rain, moderate rain or on ice: driving on Testland's road above that weather's
        /// share of its limit is counted as speeding in that weather.
        /// </summary>
        [Theory]
        [InlineData("RAINY", "HIGH", InfractionId.SpeedLimitExtremeWeather)]
        [InlineData("RAINY", "MODERATE", InfractionId.SpeedLimitModerateWeather)]
        [InlineData("ICY", "LOW", InfractionId.SpeedLimitOnIcyTrack)]
        public void ADriveOnTheRoadInTheBadWeatherTheExerciseStartsWithIsCountedAsSpeedingInThatWeather(string weather, string intensity, InfractionId speeding)
        {
            DiContainer scene = PlayerWorld.LoadExercise("FREE_PRACTICE", ("SESSION_TIME", "1800"), ("WEATHER_TYPE", weather), ("WEATHER_INTENSITY", intensity));
            IInfractionService infractions = scene.Resolve<IInfractionService>();
            VehiclePhysics.VehicleBase physics = PlayerWorld.StartDriving(scene);
            // The truck drives north on the road's northbound lane.
            physics.transform.position = new Vector3(10f, physics.transform.position.y, 0f);

            Assert.True(FrameLoop.RunUntil(() => infractions.Count(speeding) > 0, 30 * 60));
        }

        [Fact]
        public void ADriveOverTheTrucksSpeedLimitIsCountedAndTheResultsHoldItWithTheDistanceTheDrivingTimeAndTheCollisionsAcceleration()
        {
            // The station is started with the infractions' notification sound on: the infraction plays its clip.
            PlayerWorld.DestroyProjectContext();
            PlayerWorld.StartedWith("-Configuration_NotificationErrorSound", "true");
            DiContainer scene = PlayerWorld.LoadExercise("FREE_PRACTICE", ("SESSION_TIME", "15"));
            PlayerWorld.StartedWith(null);
            IInfractionService infractions = scene.Resolve<IInfractionService>();
            VehiclePhysics.VehicleBase physics = PlayerWorld.StartDriving(scene);
            Assert.True(FrameLoop.RunUntil(() => infractions.Count(InfractionId.SettedSpeedLimit) > 0, 15 * 60));
            Assert.Equal(1, infractions.Count(Category.Security));
            AudioSource notification = Object.FindObjectOfType<InfractionsAudioManager>()._audioSource;
            Assert.True(notification.isPlaying && notification.clip != null);
            // The truck runs into an obstacle: the physics stops its body at once (the physics' stand-in tells of contacts but stops no body).
            physics.cachedRigidbody.velocity = Vector3.zero;

            // The exercise's end consolidates its results: the infraction and the statistics of the drive.
            IContextService context = ProjectContext.Instance.Container.Resolve<IContextService>();
            Assert.True(FrameLoop.RunUntil(() => context.GetVariableValue<TellaDor.ExerciseResult>("ExerciseResults") != null, 15 * 60));
            TellaDor.ExerciseResult result = context.GetVariableValue<TellaDor.ExerciseResult>("ExerciseResults");
            Assert.Single(result.Infractions);
            Assert.True(float.Parse(result.Statistics["DISTANCE_TRAVELED"], System.Globalization.CultureInfo.InvariantCulture) > 0.05f);
            Assert.True(float.Parse(result.Statistics["DRIVING_TIME"], System.Globalization.CultureInfo.InvariantCulture) > 0.1f);
            // The collision's acceleration (in g) reaches the results and the results screen's statistics.
            float collision = float.Parse(result.Statistics["COLLISION_ACCELERATION_AVERAGE"], System.Globalization.CultureInfo.InvariantCulture);
            Assert.True(collision > 2f);
            IGUIService gui = ProjectContext.Instance.Container.Resolve<IGUIService>();
            Assert.True(FrameLoop.RunUntil(() => StartTests.Screen(gui) == "ResultsScreen(Clone)", 600));
            StartTests.Row(gui, "Statistics").OnPointerClick(null);
            Assert.Contains(((Component)gui.CurrentScreen).GetComponentsInChildren<TellaDor.HUD.HWID_ResultsParameterHSelectionButton>(), r => r.SelectionValueLabel.text == collision.ToString("0.00"));
            PlayerWorld.DestroyProjectContext();
        }
    }
}
