/*
 * Checks what the project prepares for devices and servers: the output service with its force
 * feedback and platform choices, the 3DOF value conversion, VR calibration files, snow on the
 * vegetation, the debugger's saved layout, and the advertising calls and replies. Each test builds
 * the project container with PlayerWorld's ProjectContainer, imported statically. Tests that need
 * station files run inside AtStation, which points Application.dataPath at a temporary station and
 * restores it afterwards. Configure changes keys in the live configuration, and Dispose destroys
 * the scene's roots after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AwesomeTechnologies.Vegetation.PersistentStorage;
using AwesomeTechnologies.VegetationStudio;
using AwesomeTechnologies.VegetationSystem;
using FENVENIA.FileManager;
using FENVENIA.PerformanceDebugger.Windows;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.HardwareService;
using TellaDor.Services.SceneryService;
using TellaDor.Services.VR;
using UnityEngine;
using Xunit;
using Zenject;
using static Simulator.Tests.PlayerWorld;

namespace Simulator.Tests
{
    /// <summary>
    /// What the project computes before a device or an outside server, and the extras of the scene: the output to the
    /// motion platform and the force feedback, the VR seat and control calibration, the vegetation's snow, the
    /// performance debugger's saved layout and the advertising messages.
    /// </summary>
    public class DeviceAndExtrasTests : IDisposable
    {
        /// <summary>
        /// Destroys what a test left (the project context, the Vegetation Studio manager, the debugger's windows), so that
        /// no later test finds it.
        /// </summary>
        public void Dispose()
        {
            // This is the only cleanup after a test; AtStation restores the data path and deletes
            // its own station folder.
            PlayerWorld.DestroyRoots();
        }

        /// <summary>
        /// Sets configuration values as a later layer of the configuration (product, fleet or command line) does.
        /// </summary>
        private static void Configure(DiContainer project, params (string key, string value)[] values)
        {
            ((Configuration)project.Resolve<IConfiguration>()).LoadConfigurationParams(
                values.ToDictionary(v => v.key, v => new Param(v.key, v.value)));
        }

        /// <summary>
        /// Runs an action with the data folder of a station of its own (the hardware file and the Temp folder sit one
        /// folder above it); the station is removed afterwards.
        /// </summary>
        private static void AtStation(Action<string> prepare, Action run)
        {
            // The station folder holds data, which becomes the data path, and Temp beside it.
            // HardwareConfig.xml and the calibration files are written at that level, one folder
            // above data.
            string station = Path.Combine(Path.GetTempPath(), "devtest-station-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(station, "data"));
            Directory.CreateDirectory(Path.Combine(station, "Temp"));
            // prepare runs before the data path moves, so it gets the station folder and writes
            // with full paths. A prepare that writes relative to the data path must set it itself.
            prepare(station);
            Application.dataPath = Path.Combine(station, "data");
            // The finally block restores the player's data path and deletes the station even when
            // run throws, so a failed assertion inside run still cleans up.
            try
            {
                run();
            }
            finally
            {
                Application.dataPath = Player.Program.FindDataPath();
                Directory.Delete(station, true);
            }
        }

        // 18 output: motion platform and force feedback

        [Fact]
        public void OutputIsReadyOnAStationWithoutPlatformWhenBabelIsNotForced()
        {
            DiContainer project = ProjectContainer();
            // The hardware service is initialized before the output service; the output service is
            // then expected to be ready with no failure group reported.
            project.Resolve<IHardwareService>().GlobalInitialization();
            IOutputService output = project.Resolve<IOutputService>();
            List<int> failed = new List<int>();
            // Only the group argument of each failure is kept.
            output.OnServiceFailed += (service, group, code, reason) => failed.Add(group);

            output.GlobalInitialization();

            Assert.True(output.IsServiceReady);
            Assert.Empty(failed);
            // Configuration_No_Babel_Force gives the fake force feedback; the 3DOF driver does not start, so the
            // hardware file's platform type is checked (NONE).
            Assert.IsType<FakeForcefeedbackService>(project.Resolve<IForceFeedbackService>());
            Assert.IsType<CheckPlatformService>(project.Resolve<IPlatformService>());
        }

        [Fact]
        public void OutputReportsAMissingBabelWith41AndAMissing3DofPlatformWith45()
        {
            DiContainer project = ProjectContainer();
            // Turns Babel force on in the project's configuration before the hardware and the
            // output installer below read it.
            Configure(project, ("Configuration_No_Babel_Force", "false"));
            // The hardware file names a 3DOF platform. The hardware service reads it inside
            // AtStation, while the data path points at the station.
            AtStation(station => File.WriteAllText(Path.Combine(station, "HardwareConfig.xml"),
                    "<HardwareConfig><Parameters><HardwareConfigParam key=\"PlatformType\" deviceName=\"JALTALOR3DOF\" /></Parameters></HardwareConfig>"),
                () => project.Resolve<IHardwareService>().GlobalInitialization());
            // The global output installer as the project context holds it, now with Babel asked for.
            DiContainer station = project.CreateSubContainer();
            // SceneBuilder adds the installer by type name and sets its outputSystem field to the
            // OutputSystem prefab's OutputService.
            Component installer = Player.SceneBuilder.Add(new GameObject("OutputInstaller"), "GlobalOutputInstaller");
            Player.SceneBuilder.Set(installer, "outputSystem", Player.SceneBuilder.Prefab("OutputSystem", "OutputService"));
            // Injected before InstallBindings, from a sub-container of the project container, so
            // the installer reads the changed configuration.
            station.Inject(installer);
            ((MonoInstaller)installer).InstallBindings();
            IOutputService output = station.Resolve<IOutputService>();
            List<int> failed = new List<int>();
            bool ready = false;
            output.OnServiceFailed += (service, group, code, reason) => failed.Add(group);
            output.OnServiceReady += service => ready = true;

            output.GlobalInitialization();

            Assert.IsType<CheckForcefeedbackService>(station.Resolve<IForceFeedbackService>());
            // Two failure groups are expected, 41 then 45, in that order, and the service never
            // reports itself ready.
            Assert.Equal(new[] { 41, 45 }, failed);
            Assert.False(ready);
            Assert.False(output.IsServiceReady);
        }

        [Fact]
        public void PlatformValuesPutTheVehiclesAxesAroundTheNeutralHalf()
        {
            // Every axis rests at the neutral 0.5 when the input is zero.
            Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), OutputTo3DofConverter.To3DofAcceleration(Vector3.zero));
            // Forward acceleration (z) drives the platform's x the other way; lateral (x) and vertical (y) follow.
            Assert.Equal(new Vector3(0f, 1f, 0f), OutputTo3DofConverter.To3DofAcceleration(new Vector3(1f, -1f, 1f)));
            // The expected values fit platform x = 0.5 − z/2, y = 0.5 + x/2 and z = 0.5 + y/2. For
            // example, (1, −1, 1) gives (0, 1, 0), and (−1, 1, −1) gives (1, 0, 1).
            Assert.Equal(new Vector3(1f, 0f, 1f), OutputTo3DofConverter.To3DofAcceleration(new Vector3(-1f, 1f, -1f)));
            // Pitch uses the same half scale: −1 gives 0, 1 gives 1, and 0.5 gives 0.5 + 0.25 =
            // 0.75.
            Assert.Equal(new Vector2(0f, 1f), OutputTo3DofConverter.To3DofPitch(new Vector2(-1f, 1f)));
            Assert.Equal(0.75f, OutputTo3DofConverter.To3DofPitch(0.5f));
        }

        // 46 VR: the seat and control calibration

        [Fact]
        public void VRCalibrationTakesTheVehiclesFileAndForgetsItWhenTheNextVehicleHasNone()
        {
            DiContainer project = ProjectContainer();
            IGlobalVRService vr = project.Resolve<IGlobalVRService>();
            vr.GlobalInitialization();

            // The file is named after the vehicle, in the station's Temp folder. Wheel appears
            // twice so that its later line is expected to win, and PedalLevers is absent, so it
            // reads as INVALID_POSITION.
            AtStation(station => File.WriteAllLines(Path.Combine(station, "Temp", "truck_calibration.vrc"), new[]
                {
                    // As the calibration window writes it: piece;position x;y;z;rotation x;y;z (a piece's last line counts).
                    string.Join(";", (int)CalibrableObject.CalibrablePiece.Seat, 0.5f, 1f, -0.25f, 0, 90, 0),
                    string.Join(";", (int)CalibrableObject.CalibrablePiece.Wheel, 0, 0, 0, 0, 0, 0),
                    string.Join(";", (int)CalibrableObject.CalibrablePiece.Wheel, 0.1f, 0.9f, 0.4f, 20, 0, 0),
                }),
                () =>
                {
                    vr.LoadCalibration("truck");
                    Assert.Equal(new Vector3(0.5f, 1f, -0.25f), vr.GetCalibratedPosition(CalibrableObject.CalibrablePiece.Seat));
                    Assert.Equal(new Vector3(0f, 90f, 0f), vr.GetCalibratedRotation(CalibrableObject.CalibrablePiece.Seat));
                    Assert.Equal(new Vector3(0.1f, 0.9f, 0.4f), vr.GetCalibratedPosition(CalibrableObject.CalibrablePiece.Wheel));
                    Assert.Equal(CalibrableObject.INVALID_POSITION, vr.GetCalibratedPosition(CalibrableObject.CalibrablePiece.PedalLevers));

                    // bus has no file, so loading it is expected to clear the truck's values
                    // rather than keep them.
                    vr.LoadCalibration("bus");
                    Assert.Equal(CalibrableObject.INVALID_POSITION, vr.GetCalibratedPosition(CalibrableObject.CalibrablePiece.Seat));
                });

            // The service is expected to be ready while IsVR is false.
            Assert.True(vr.IsServiceReady);
            Assert.False(vr.IsVR());
        }

        [Fact]
        public void CalibrablePieceStaysWhereTheVehiclePutItWithoutAHeadset()
        {
            DiContainer project = ProjectContainer();
            IGlobalVRService vr = project.Resolve<IGlobalVRService>();
            // A calibration file without a vehicle name, read by the overload that takes no name,
            // gives the seat (3, 3, 3).
            AtStation(station => File.WriteAllLines(Path.Combine(station, "Temp", "calibration.vrc"),
                    new[] { string.Join(";", (int)CalibrableObject.CalibrablePiece.Seat, 3, 3, 3, 0, 0, 0) }),
                () => vr.LoadCalibration());
            CalibrableObject seat = new GameObject("Seat").AddComponent<CalibrableObject>();
            seat.piece = CalibrableObject.CalibrablePiece.Seat;
            seat.transform.localPosition = new Vector3(0f, 1f, 0f);
            // The seat is placed at (0, 1, 0) before injection, so its start-up in the next frame
            // runs with the calibration already loaded.
            project.Inject(seat);

            // After one frame the stored calibration is still (3, 3, 3), but the seat is expected
            // to stay at (0, 1, 0).
            FrameLoop.Step();

            Assert.Equal(new Vector3(3f, 3f, 3f), vr.GetCalibratedPosition(CalibrableObject.CalibrablePiece.Seat));
            Assert.Equal(new Vector3(0f, 1f, 0f), seat.transform.localPosition);
        }

        // 34 vegetation: snow on the vegetation systems

        /// <summary>
        /// A scene container under the project one with the simulation scene's vegetation installer and the scene services
        /// its service is given there (the cameras with their driving camera made, the environment, the data bus, the rear
        /// views), and a Vegetation Studio manager with one vegetation system and the scenery's vegetation setting; the
        /// services before the vegetation in the scene's order are initialized.
        /// </summary>
        private static IVegetationService VegetationScene(DiContainer project, VegetationSetting setting, out IEnvironmentService environment, out VegetationSystemPro system)
        {
            // Both project services are initialized before the scene container is made.
            project.Resolve<ILocalizationService>().GlobalInitialization();
            project.Resolve<IGlobalCameraService>().GlobalInitialization();
            DiContainer scene = project.CreateSubContainer();
            GameObject context = new GameObject("SceneContext");
            // Fill and Set give the cameras installer its fields by name, as the scene file holds
            // them.
            Component cameras = Player.SceneBuilder.Add(context, "AWSCameraInstaller");
            Player.SceneBuilder.Fill(cameras, "installSettings.debugCameraService", "TellaDor.Services.DebugCameraService");
            Player.SceneBuilder.Fill(cameras, "cameraService", "TellaDor.Services.AWSCameraService");
            Player.SceneBuilder.Fill(cameras, "environmentCameraTemplate", "UnityEngine.Camera");
            Player.SceneBuilder.Fill(cameras, "globalCameraTemplate", "UnityEngine.Camera");
            Player.SceneBuilder.Fill(cameras, "passengerCameraTemplate", "UnityEngine.Camera");
            Player.SceneBuilder.Fill(cameras, "cameraSettings", "VehicleCameraSettings");
            Player.SceneBuilder.Set(cameras, "logicCameraTemplate", Player.Fsms.LogicCamera());
            // The remaining scene services are bound directly in this container, each to its
            // interfaces or as an instance.
            scene.BindInterfacesTo<GameObjectCreationService>().FromNewComponentOnNewGameObject().AsSingle();
            scene.Bind<VehicleDynamics.IVehicleService>().FromInstance(new GameObject("VehicleService").AddComponent<VehicleDynamics.VehicleService>());
            scene.BindInterfacesTo<DebugEnvironmentService>().FromNewComponentOnNewGameObject().AsSingle();
            scene.BindInstance(new ServiceHelper()).AsSingle();
            scene.BindInterfacesTo<DummyRearviewService>().AsSingle();
            DataBusInstaller bus = context.AddComponent<DataBusInstaller>();
            bus.dataBusService = Player.SceneBuilder.Prefab("DataBusService", "LiveDataBusService");
            Component vegetation = Player.SceneBuilder.Add(context, "VegetationInstaller");
            Player.SceneBuilder.Fill(vegetation, "_vegetationServicePrefab", "VegetationService");
            // Each installer is injected before it installs: cameras first, then the data bus,
            // then the vegetation.
            foreach (MonoInstaller installer in new[] { (MonoInstaller)cameras, bus, (MonoInstaller)vegetation })
            {
                scene.Inject(installer);
                installer.InstallBindings();
            }

            // One main driving camera, on the main right screen, is made before the vegetation
            // service is resolved.
            LogicCameraSetting driving = Player.SceneBuilder.Serialized(ScriptableObject.CreateInstance<LogicCameraSetting>());
            driving.Id = "Main";
            driving.ScreenConfigurations.Add(new LogicCameraSetting.CameraScreenConfiguration { Location = ScreenConfiguration.ScreenPosition.MainRight });
            ((AWSCameraService)scene.Resolve<IAWSCameraService>()).CreateDrivingCamera(driving, new CamParams());
            // One manager with one vegetation system that has persistent storage; the test reads
            // SnowAmount from this system.
            VegetationStudioManager studio = new GameObject("VegetationStudio").AddComponent<VegetationStudioManager>();
            system = new GameObject("VegetationSystem").AddComponent<VegetationSystemPro>();
            system.PersistentVegetationStorage = system.gameObject.AddComponent<PersistentVegetationStorage>();
            studio.VegetationSystemList.Add(system);
            // The scenery settings carry the given vegetation setting, and the configuration
            // writes them to the environment service.
            ConfigurationSettings scenery = new ConfigurationSettings();
            scenery.SetSetting(setting);
            environment = scene.Resolve<IEnvironmentService>();
            ((Configuration)project.Resolve<IConfiguration>()).Write(environment, scenery);
            // The data bus and the environment come before the vegetation in the scene's order.
            scene.Resolve<IDataBusService>().InitializeInScene(null);
            // Initialized in the scene's order; the vegetation service is left to the caller,
            // which checks its state before and after.
            environment.InitializeInScene(null);
            return scene.Resolve<IVegetationService>();
        }

        [Fact]
        public void VegetationTakesTheSnowOfTheWeathersIntensityAndDropsItWhenTheSnowStops()
        {
            DiContainer project = ProjectContainer();
            VegetationSetting setting = ScriptableObject.CreateInstance<VegetationSetting>();
            // LOW maps to 0.3 and HIGH to 0.8; no other intensity has an entry.
            setting.Setting[new VegetationSetting.VegetationKey(EnvironmentParams.TIntensity.LOW)] = 0.3f;
            setting.Setting[new VegetationSetting.VegetationKey(EnvironmentParams.TIntensity.HIGH)] = 0.8f;
            IVegetationService vegetation = VegetationScene(project, setting, out IEnvironmentService environment, out VegetationSystemPro system);

            vegetation.InitializeInScene(null);
            Assert.True(vegetation.IsServiceReady);
            // No snow is expected before the weather turns to snow.
            Assert.Equal(0f, system.EnvironmentSettings.SnowAmount);

            // With the weather set to snow, each intensity change is expected to update the
            // amount: 0.8 for HIGH, then 0.3 for LOW.
            environment.SetModifier(EnvironmentParams.TWeather.SNOW);
            environment.SetIntensity(EnvironmentParams.TIntensity.HIGH);
            Assert.Equal(0.8f, system.EnvironmentSettings.SnowAmount);
            environment.SetIntensity(EnvironmentParams.TIntensity.LOW);
            Assert.Equal(0.3f, system.EnvironmentSettings.SnowAmount);

            // A weather other than snow is expected to set the amount back to 0.
            environment.SetModifier(EnvironmentParams.TWeather.RAINY);
            Assert.Equal(0f, system.EnvironmentSettings.SnowAmount);
        }

        // 44 performance debugger: the saved layout

        /// <summary>
        /// The debugger's manager as the starting scene holds it, injected from the project container; it starts in the next frame.
        /// </summary>
        private static PerformanceDebuggerManager StartDebugger(DiContainer project)
        {
            // The manager is injected while inactive, so its start-up finds its dependencies once
            // SetActive turns it on.
            PerformanceDebuggerManager manager = Player.ExerciseWorld.PerformanceDebugger().GetComponent<PerformanceDebuggerManager>();
            project.Inject(manager);
            manager.gameObject.SetActive(true);
            // Two frames are stepped before returning; the saved layout is expected to be applied
            // by then.
            FrameLoop.Step();
            FrameLoop.Step();
            return manager;
        }

        [Fact]
        public void DebuggerReopensTheWindowsOfItsSavedLayoutWhereTheyWere()
        {
            DiContainer project = ProjectContainer();
            AtStation(station =>
                {
                    // prepare runs before AtStation moves the data path, and CreateFile gets only
                    // a name and an extension, so the data path is set here first.
                    Application.dataPath = Path.Combine(station, "data");
                    // A layout as SaveLayout writes it: id, window rect, colour, for each open window.
                    FileWriterUtils.CreateFile("PQPerformanceLayout", "pdlt");
                    FileWriterUtils.Write((int)WindowsID.Id.Help);
                    FileWriterUtils.Write(new Rect(40f, 60f, 10f, 10f));
                    FileWriterUtils.Write(Color.red);
                    FileWriterUtils.CloseFile();
                },
                () =>
                {
                    PerformanceDebuggerManager first = StartDebugger(project);
                    Assert.True(first.IsOpen(WindowsID.Id.Help));
                    Assert.False(first.IsOpen(WindowsID.Id.SystemInfo));
                    HelpWindow help = first.GetComponentInChildren<HelpWindow>();
                    // Position (40, 60) comes from the saved rect, and the colour comes back red.
                    Assert.Equal(new Vector2(40f, 60f), help.windowPosition.position);
                    Assert.Equal(Color.red, help.currentColor);

                    // The window is moved and saved, then the manager is destroyed and restarted,
                    // so the new position must come back from the layout file.
                    help.windowPosition.position = new Vector2(300f, 20f);
                    first.SaveLayout();
                    // DestroyImmediate removes the first manager before the second one starts.
                    UnityEngine.Object.DestroyImmediate(first.gameObject);
                    HelpWindow reopened = StartDebugger(project).GetComponentInChildren<HelpWindow>();
                    Assert.Equal(new Vector2(300f, 20f), reopened.windowPosition.position);
                });
        }

        // 49 ads

        [Fact]
        public void AdvertiserRequestStaysLocalBelowLevel3AndEndsInTheEmptyRequestErrorAbove()
        {
            DiContainer project = ProjectContainer();
            GetAdvertisersWS advertisers = new GetAdvertisersWS();
            project.Inject(advertisers);

            // At the project's default web-service level the request is expected to return 0 with
            // no error.
            WSResult disabled = advertisers.SynchronousExecution();

            Assert.Equal(0, disabled.GetReturnCode());
            Assert.False(disabled.IsError());

            // Level 3 is set before viewings is injected; advertisers was injected earlier and is
            // expected to see the change too.
            Configure(project, ("Configuration_EnableWebservices", "3"));
            NotifyViewingsWS viewings = new NotifyViewingsWS();
            project.Inject(viewings);

            // The message builders write nothing, so neither call reaches the (unreachable) advertising server.
            WSResult enabled = advertisers.SynchronousExecution();
            // Each call is expected to return its own code, 5114 and 5214, and the first is
            // expected to report an error.
            Assert.Equal(5114, enabled.GetReturnCode());
            Assert.True(enabled.IsError());
            Assert.Equal(5214, viewings.SynchronousExecution().GetReturnCode());
        }

        [Fact]
        public void AdvertiserRepliesGiveTheirReturnCodeAndOnlyZeroIsSuccess()
        {
            // A full reply with RETURN_CODE 0 and one ad-space configuration.
            string advertisers = "<RESPONSE><SESSION_ID>S1</SESSION_ID><RETURN_CODE>0</RETURN_CODE>"
                + "<AD_SPACE_CONFIGURATION><ADVERTISER_ID>4</ADVERTISER_ID><AD_SPACE_ID>7</AD_SPACE_ID></AD_SPACE_CONFIGURATION></RESPONSE>";

            Assert.Equal(0, DynAdvert.ReadGetAdvertisersResponse(advertisers));
            // A reply with no RETURN_CODE element gives −777 from both readers, and isOK is
            // expected true only for 0.
            Assert.Equal(-777, DynAdvert.ReadGetAdvertisersResponse("<RESPONSE><SESSION_ID>S1</SESSION_ID></RESPONSE>"));
            Assert.Equal(3, DynAdvert.ReadNotifyViewingsResponse("<RESPONSE><RETURN_CODE>3</RETURN_CODE></RESPONSE>"));
            Assert.Equal(-777, DynAdvert.ReadNotifyViewingsResponse("<RESPONSE/>"));
            // A non-numeric AD_SPACE_ID makes the reader throw FormatException instead of
            // returning a code.
            Assert.Throws<FormatException>(() => DynAdvert.ReadGetAdvertisersResponse("<R><AD_SPACE_ID>seven</AD_SPACE_ID></R>"));
            Assert.True(DynAdvert.isOK(0));
            Assert.False(DynAdvert.isOK(3));
            Assert.False(DynAdvert.isOK(-777));
        }
    }
}
