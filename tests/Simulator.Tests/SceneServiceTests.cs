/*
 * Runs the simulator's global and scene services end to end in real Zenject containers, with xUnit
 * building one class instance per test. Each test starts from ProjectContainer, which clears the
 * world left by the previous test and rebuilds the project context from the player's registered
 * prefabs. Tests then resolve services from that container, or from a scene sub-container bound
 * the way the scene installers bind them. Configure layers parameters over the resolved
 * configuration, so a test can switch product or screen layout between GlobalInitialization calls.
 * Helpers build prefabs and resources in memory before binding, and FrameLoop advances frames and
 * time explicitly through Step, Run and RunFor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.CullingSystem;
using Core.CullingSystem.Behaviours;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.HardwareService;
using TellaDor.Services.ProductService;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The jobs of the simulation scene and the global services they read: passengers, culling, cameras, scene audio,
    /// locutions, product settings, hardware, special screens and driver targets, and the vehicle actions of the FSMs.
    /// </summary>
    public class SceneServiceTests : IDisposable
    {
        /// <summary>
        /// Runs after every test. It destroys the project context's game object so the next
        /// ProjectContext.Instance access builds a fresh container instead of reusing services and
        /// state from this test.
        /// </summary>
        public void Dispose()
        {
            // Checked first because reading ProjectContext.Instance creates a context when none
            // exists. A test that never touched it would otherwise get one built only to be
            // destroyed.
            if (ProjectContext.HasInstance)
            {
                UnityEngine.Object.DestroyImmediate(ProjectContext.Instance.gameObject);
            }
        }

        /// <summary>
        /// The project container as the player fills it (its ProjectContext prefab with the global installers), in a fresh
        /// world: what a former test left is destroyed first.
        /// </summary>
        private static DiContainer ProjectContainer()
        {
            // Removes what earlier tests left in the world before anything new is created. Without
            // it, old services and scene objects would still listen and react.
            PlayerWorld.DestroyRoots();

            // Resets the shared frame loop so frames and time stepped by an earlier test don't
            // carry into this one.
            FrameLoop.Reset();
            // Files such as the hardware config and the exercises under StreamingAssets are found
            // relative to this path. The missing-wheel test points it elsewhere for a while and
            // then sets it back to this value.
            Application.dataPath = Player.Program.FindDataPath();
            Application.isEditor = true;
            // Must run before ProjectContext.Instance is read on the next line, because that
            // access builds the context from the prefabs registered here.
            Player.Prefabs.Register();
            return ProjectContext.Instance.Container;
        }

        /// <summary>
        /// Sets configuration values as a later layer of the configuration (product, fleet or command line) does.
        /// </summary>
        private static void Configure(DiContainer project, params (string key, string value)[] values)
        {
            ((Configuration)project.Resolve<IConfiguration>()).LoadConfigurationParams(
                values.ToDictionary(v => v.key, v => new Param(v.key, v.value)));
        }

        // 42 product settings, 43 hardware

        [Fact]
        public void ProductAndHardwarePublishTheStationsScreenSettings()
        {
            // Nothing is configured beyond what the player loads, so the assertions read the
            // default product's one-screen settings.
            DiContainer project = ProjectContainer();
            IConfiguration configuration = project.Resolve<IConfiguration>();

            // The product service runs first. It publishes the screen settings that the hardware
            // service and the assertions read from the configuration.
            project.Resolve<IProductService>().GlobalInitialization();
            IHardwareService hardware = project.Resolve<IHardwareService>();
            hardware.GlobalInitialization();

            // The published screen count and the camera and special screen settings come from the
            // product's preset for the chosen screen number.
            Assert.Equal(ProductParams.TScreenNumber.ONE, configuration.GetSetting<ScreenNumberSetting>().ScreenNumber);
            Assert.NotNull(configuration.GetSetting<LogicCamerasConfigurableSetting>());
            Assert.NotNull(configuration.GetSetting<SpecialScreenConfigurableSetting>());
            Assert.True(hardware.IsServiceReady);
            // The platform type is read from the hardware config found through the player's data
            // path, and it is expected to be NONE here.
            Assert.Equal("NONE", ((HardwareService)hardware).HardwareConfig.GetParamByID("platformtype").DeviceName);
        }

        [Fact]
        public void ProductPresetOverlaysTheDefaultAndTheMonitorsLowerTheScreenCount()
        {
            DiContainer project = ProjectContainer();
            // Selects the logsim product, so GlobalInitialization lays logsim's screen data over
            // the default product's.
            Configure(project, ("Product_Root", "logsim"));
            ProductService product = (ProductService)project.Resolve<IProductService>();
            // Three distinct setting objects, so Assert.Same can show which layer each camera slot
            // in the merged result came from.
            LogicCameraSetting defaultDriving = ScriptableObject.CreateInstance<LogicCameraSetting>();
            LogicCameraSetting defaultPI = ScriptableObject.CreateInstance<LogicCameraSetting>();
            LogicCameraSetting logsimDriving = ScriptableObject.CreateInstance<LogicCameraSetting>();
            // Both camera slots of the default preset are filled, so the merge can be seen to
            // replace only the slot that logsim sets.
            LogicCamerasConfigurableSetting defaults = product._productDataSetting.GetDataModifier(ProductParams.TProduct.DEFAULT)
                .ScreenData.GetSetting<LogicCamerasConfigurableSetting>(ProductParams.TScreenNumber.ONE);
            defaults.SimulationCameraSetting = defaultDriving;
            defaults.PICameraSetting = defaultPI;
            ProductsDataModifier logsim = product._productDataSetting.GetDataModifier(ProductParams.TProduct.LogSim);
            logsim.DefaultScreenNumber = ProductParams.TScreenNumber.ONE;
            // Logsim gets empty screen data, so only the settings filled in below take part in the
            // overlay.
            logsim.ScreenData = new ProductsDataModifier.ScreenDataSettings();
            ScreenDataModifier logsimScreen = logsim.ScreenData.Setting[new ProductsDataModifier.ScreenDataKey(ProductParams.TScreenNumber.ONE)];
            logsimScreen.ScreenNumberConfigurableSetting = ScriptableObject.CreateInstance<ScreenNumberSetting>();
            // Logsim asks for two screens, and the final assertion expects that to be lowered to
            // one.
            logsimScreen.ScreenNumberConfigurableSetting.ScreenNumber = ProductParams.TScreenNumber.TWO;
            logsimScreen.LogicCamerasConfigurableSetting = ScriptableObject.CreateInstance<LogicCamerasConfigurableSetting>();
            // The PI camera slot is left unset on purpose, so the default product's PI camera
            // should show through in the merged setting.
            logsimScreen.LogicCamerasConfigurableSetting.SimulationCameraSetting = logsimDriving;
            logsimScreen.SpecialScreenConfigurableSetting = ScriptableObject.CreateInstance<SpecialScreenConfigurableSetting>();
            logsimScreen.SpecialScreenConfigurableSetting.targetDisplay = 2;

            // The presets are edited before GlobalInitialization, which publishes the merged
            // settings. The hardware service runs after it, in the same order as in the first
            // test.
            product.GlobalInitialization();
            project.Resolve<IHardwareService>().GlobalInitialization();

            IConfiguration configuration = project.Resolve<IConfiguration>();
            LogicCamerasConfigurableSetting cameras = configuration.GetSetting<LogicCamerasConfigurableSetting>();
            // Logsim's driving camera wins, while the PI slot keeps the default's camera.
            Assert.Same(logsimDriving, cameras.SimulationCameraSetting);
            Assert.Same(defaultPI, cameras.PICameraSetting);
            // The default preset still holds its own driving camera, so the merge must not write
            // into the default product's objects.
            Assert.Same(defaultDriving, defaults.SimulationCameraSetting);
            Assert.Equal(2, configuration.GetSetting<SpecialScreenConfigurableSetting>().targetDisplay);
            // The product's two screens, lowered to the station's one monitor (Configuration_AvailableMonitors).
            Assert.Equal(ProductParams.TScreenNumber.ONE, configuration.GetSetting<ScreenNumberSetting>().ScreenNumber);
        }

        [Fact]
        public void HardwareWithAMissingSimucubeWheelFailsAndStaysNotReady()
        {
            DiContainer project = ProjectContainer();
            // A unique temporary folder per run, so repeated or parallel runs never share one
            // hardware config file.
            string station = Path.Combine(Path.GetTempPath(), "world-station-" + Guid.NewGuid().ToString("N"));
            // The data folder becomes Application.dataPath, and the hardware config is written one
            // level above it. The assertions expect the service to find the file there.
            Directory.CreateDirectory(Path.Combine(station, "data"));
            // The key is written with a leading space. The expected wheel name below shows that
            // the entry is still read.
            File.WriteAllText(Path.Combine(station, "HardwareConfig.xml"),
                "<HardwareConfig><Parameters><HardwareConfigParam key=\" SteeringWheelType\" deviceName=\"Simucube 2 Pro\" /></Parameters></HardwareConfig>");
            Application.dataPath = Path.Combine(station, "data");
            IHardwareService hardware = project.Resolve<IHardwareService>();
            List<int> failures = new List<int>();
            // Only the group argument of each failure is kept, and it is compared against a dialog
            // text id.
            hardware.OnServiceFailed += (service, group, code, reason) => failures.Add(group);

            // The finally block restores the data path and deletes the temporary folder even if
            // initialization throws, so later tests see the player's data again.
            try
            {
                hardware.GlobalInitialization();
            }
            finally
            {
                Application.dataPath = Player.Program.FindDataPath();
                Directory.Delete(station, true);
            }

            // Exactly one failure is expected, for the configured wheel not being found connected.
            // The service stays not ready but still reports the configured wheel name.
            Assert.Equal(new[] { DialogTexts.HardwareServiceNoSimucubeConnected }, failures);
            Assert.False(hardware.IsServiceReady);
            Assert.Equal("Simucube 2 Pro", hardware.SteeringWheelName);
        }

        // 36 cameras: the screen layout

        private static ScreensConfiguration Screens(string name, params (ScreenConfiguration.ScreenPosition position, int display)[] screens)
        {
            // Builds a layout asset with every screen at 1920x1080 on the given display. It is
            // registered under its name, so setting Product_Screens_Configuration to that name
            // selects it.
            ScreensConfiguration configuration = ScriptableObject.CreateInstance<ScreensConfiguration>();
            configuration.name = name;
            foreach ((ScreenConfiguration.ScreenPosition position, int display) in screens)
            {
                configuration.screens.Add(new ScreenConfiguration { screenPosition = position, displayIndex = display, resolution = new Vector2(1920, 1080) });
            }
            Resources.Register(name, () => configuration);
            return configuration;
        }

        [Fact]
        public void GlobalCameraServiceLaysTheStationsScreenOutAndSplitsOneDisplayInStripsOrGivesEachScreenItsOwnDisplay()
        {
            DiContainer project = ProjectContainer();
            // All three screens share display 0, so one display is split into three equal vertical
            // strips.
            Screens("ThreeOnOne", (ScreenConfiguration.ScreenPosition.Left, 0), (ScreenConfiguration.ScreenPosition.Main, 0), (ScreenConfiguration.ScreenPosition.Right, 0));
            // Each screen gets its own display: Main on 0, Left on 1 and Right on 2.
            Screens("ThreeOnThree", (ScreenConfiguration.ScreenPosition.Left, 1), (ScreenConfiguration.ScreenPosition.Main, 0), (ScreenConfiguration.ScreenPosition.Right, 2));
            IGlobalCameraService cameras = project.Resolve<IGlobalCameraService>();
            Camera camera = new GameObject("Driving").AddComponent<Camera>();

            // The station's product: its one screen.
            cameras.GlobalInitialization();
            // These values are copied now because the later GlobalInitialization calls on the same
            // service replace them.
            bool stationReady = cameras.IsServiceReady;
            (bool, int) stationScreens = (cameras.IsMultiDisplay, cameras.NumLogicScreens());
            // Changing the layout key and initializing again re-reads the layout in place on the
            // same service instance.
            Configure(project, ("Product_Screens_Configuration", "ThreeOnOne"));
            cameras.GlobalInitialization();
            // Right is the third of three equal strips on display 0, so its viewport starts at x =
            // 2/3 with a width of 1/3. The float asserts compare these thirds to three decimals.
            cameras.SetViewportRect(camera, ScreenConfiguration.ScreenPosition.Right);
            Rect strip = camera.rect;
            // FullWidth adds up the listed screens' resolutions: Left 1920 + Right 1920 = 3840.
            float fullWidth = cameras.FullWidth(new List<ScreenConfiguration.ScreenPosition> { ScreenConfiguration.ScreenPosition.Left, ScreenConfiguration.ScreenPosition.Right });
            Configure(project, ("Product_Screens_Configuration", "ThreeOnThree"));
            cameras.GlobalInitialization();
            // With Right on its own display, its viewport covers the whole rect (0,0,1,1), and
            // SetDisplay points the camera at display 2.
            cameras.SetViewportRect(camera, ScreenConfiguration.ScreenPosition.Right);
            cameras.SetDisplay(camera, ScreenConfiguration.ScreenPosition.Right);

            Assert.True(stationReady);
            Assert.Equal((false, 1), stationScreens);
            Assert.Equal(2f / 3f, strip.x, 3);
            Assert.Equal(1f / 3f, strip.width, 3);
            Assert.Equal(3840f, fullWidth);
            Assert.True(cameras.IsMultiDisplay);
            Assert.Equal(new Rect(0, 0, 1, 1), camera.rect);
            Assert.Equal(2, camera.targetDisplay);
        }

        [Fact]
        public void GlobalCameraServiceHandsTheSameCameraForADisplayAgain()
        {
            IGlobalCameraService cameras = ProjectContainer().Resolve<IGlobalCameraService>();
            cameras.GlobalInitialization();

            // The camera is disabled between the two requests to check that handing it out again
            // enables it.
            Camera hud = cameras.GetCamera(1, MDCameraType.HUD);
            hud.enabled = false;
            Camera again = cameras.GetCamera(1, MDCameraType.HUD);
            // A different camera type on the same display is expected to be a separate camera,
            // aimed at that display.
            Camera game = cameras.GetCamera(1, MDCameraType.Game);

            Assert.Same(hud, again);
            Assert.True(again.enabled);
            Assert.NotSame(hud, game);
            Assert.Equal(1, game.targetDisplay);
        }

        // 38 locutions

        [Fact]
        public void LocutionServiceTakesTheVoiceOfTheConfiguredLanguage()
        {
            DiContainer project = ProjectContainer();
            // Speaker.Voices is a shared static list. It is filled here and cleared in finally so
            // later tests start without these voices.
            List<Crosstales.RTVoice.Model.Voice> voices = Crosstales.RTVoice.Speaker.Voices;
            // Of the two voices, the Spanish one is the voice the assertion expects the configured
            // language to select.
            Crosstales.RTVoice.Model.Voice spanish = new Crosstales.RTVoice.Model.Voice { Name = "Helena", Culture = "es-ES" };
            voices.Add(new Crosstales.RTVoice.Model.Voice { Name = "Hazel", Culture = "en-GB" });
            voices.Add(spanish);
            try
            {
                TellaDor.Services.Locutions.IGlobalLocutionService locutions = project.Resolve<TellaDor.Services.Locutions.IGlobalLocutionService>();
                int completed = 0;
                // Exactly one completion is expected across the Speak and Stop calls together.
                locutions.OnSpeakCompleted += () => completed++;

                locutions.GlobalInitialization();
                locutions.Speak("ERROR_CODE");
                locutions.Stop();

                Assert.True(locutions.IsServiceReady);
                Assert.Same(spanish, ((TellaDor.Services.Locutions.GlobalLocutionService)locutions).LoadedVoice);
                Assert.Equal(1, completed);
            }
            finally
            {
                voices.Clear();
            }
        }

        // 35 culling

        /// <summary>
        /// A scene container under the project one with the culling part of SimulationSceneInstaller (its culling manager
        /// prefab from Resources and the culling service).
        /// </summary>
        private static DiContainer CullingScene(out CullingManager manager)
        {
            // A sub-container, so the culling bindings can reach the project's global services
            // while staying scoped to this scene.
            DiContainer scene = ProjectContainer().CreateSubContainer();
            // The manager is instantiated from the CullingManager prefab in Resources. AsSingle
            // makes the instance handed to the caller the same one the culling service receives.
            scene.Bind<CullingManager>().FromComponentInNewPrefabResource("CullingManager").AsSingle();
            scene.BindInterfacesTo<CullingService>().AsSingle();
            // Resolved here so the prefab exists and callers can adjust its settings before the
            // service's InitializeInScene.
            manager = scene.Resolve<CullingManager>();
            return scene;
        }

        /// <summary>
        /// A culling behaviour on a child of the sphere, listed on the sphere as the scene holds it; a renderer behaviour
        /// gets a renderer that is off.
        /// </summary>
        private static T Behaviour<T>(CullingSphere sphere, string name, LodLevel maxVisibleDistance) where T : BaseCullingBehaviour
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(sphere.transform);
            // Only renderer behaviours get a renderer. It starts disabled so a test can see
            // culling switch it on.
            if (typeof(T) == typeof(RendererCullingBehaviour))
            {
                child.AddComponent<MeshRenderer>().enabled = false;
            }
            T behaviour = child.AddComponent<T>();
            behaviour.maxVisibleDistance = maxVisibleDistance;
            // The sphere drives the behaviours in its cullingBehaviours list, so every behaviour
            // built here is added to it.
            sphere.cullingBehaviours.Add(behaviour);
            return behaviour;
        }

        [Fact]
        public void CullingServiceShowsWhatTheScenesCameraSees()
        {
            DiContainer scene = CullingScene(out CullingManager manager);
            CullingSphere house = new GameObject("House").AddComponent<CullingSphere>();
            house.radius = 10f;
            RendererCullingBehaviour walls = Behaviour<RendererCullingBehaviour>(house, "Walls", LodLevel.Near);
            DeactiveGameObjectCullingBehaviour garden = Behaviour<DeactiveGameObjectCullingBehaviour>(house, "Garden", LodLevel.VeryNear);
            // The CullingCamera component marks this camera for the manager. The assertion below
            // expects exactly one camera to be registered.
            new GameObject("DrivingCamera").AddComponent<Camera>().gameObject.AddComponent<CullingCamera>();
            ISceneService culling = scene.Resolve<ICullingService>();

            // Culling needs no exercise, so null is passed.
            culling.InitializeInScene(null);
            // Read before any frame runs, to show that initialization alone is not expected to
            // switch the renderer on.
            bool wallsBeforeTheFrame = walls.GetComponent<Renderer>().enabled;
            // One frame lets the manager evaluate its camera against the house and apply the
            // resulting changes.
            FrameLoop.Step();

            Assert.True(culling.IsServiceReady);
            Assert.Single(manager.Cameras);
            Assert.False(wallsBeforeTheFrame);
            Assert.True(walls.GetComponent<Renderer>().enabled);
            Assert.True(garden.gameObject.activeSelf);
            // Finalizing is expected to stop culling and drop every registered camera.
            culling.FinalizeInScene();
            Assert.False(manager.IsCulling);
            Assert.Empty(manager.Cameras);
        }

        [Fact]
        public void SphereTakesTheNearestLevelOfTheCamerasThatSeeItAndHidesWhenNoneDoes()
        {
            DiContainer scene = CullingScene(out CullingManager manager);
            CullingSphere house = new GameObject("House").AddComponent<CullingSphere>();
            RendererCullingBehaviour walls = Behaviour<RendererCullingBehaviour>(house, "Walls", LodLevel.Mid);
            LODGameObjectCullingBehaviour lod = Behaviour<LODGameObjectCullingBehaviour>(house, "Lod", LodLevel.VeryFar);
            lod.nearMesh = new GameObject("Near");
            lod.midMesh = new GameObject("Mid");
            lod.farMesh = new GameObject("Far");
            Camera driving = new GameObject("Driving").AddComponent<Camera>();
            Camera mirror = new GameObject("Mirror").AddComponent<Camera>();
            scene.Resolve<ICullingService>().InitializeInScene(null);
            // Lists the active LOD meshes and adds +walls when the walls' renderer is on. An empty
            // string means everything is hidden.
            Func<string> shown = () => string.Join(",", new[] { lod.nearMesh, lod.midMesh, lod.farMesh }.Where(m => m.activeSelf).Select(m => m.name))
                + (walls.GetComponent<Renderer>().enabled ? "+walls" : "");

            // The driving camera sees the house at Far. The mirror does not see it, so its
            // VeryNear level must be ignored.
            house.OnStateChanged(driving, true, LodLevel.Far);
            house.OnStateChanged(mirror, false, LodLevel.VeryNear);
            // Flush applies the queued changes at once instead of spreading them over frames.
            manager.Queue.Flush();
            // Only the Far level counts, so the LOD shows its far mesh. The walls, visible only up
            // to Mid, stay off.
            string farFromTheOneThatSees = shown();
            // Now the mirror also sees the house, at MidNear, which is nearer than Far. The
            // nearest level wins, so the mid mesh shows and the walls switch on.
            house.OnStateChanged(mirror, true, LodLevel.MidNear);
            manager.Queue.Flush();
            string nearestOfBoth = shown();
            // Once neither camera sees the house, everything hides whatever levels are passed.
            house.OnStateChanged(driving, false, LodLevel.Far);
            house.OnStateChanged(mirror, false, LodLevel.MidNear);
            manager.Queue.Flush();

            Assert.Equal("Far", farFromTheOneThatSees);
            Assert.Equal("Mid+walls", nearestOfBoth);
            Assert.Equal("", shown());
        }

        [Fact]
        public void SphereStaysShownWhileOneCameraThatSeesItHasAClearView()
        {
            DiContainer scene = CullingScene(out CullingManager manager);
            // Occlusion is switched on, and the 1.5 seconds of frames run below give it time to
            // act at this rate.
            manager.occlusionSettings.doOcclusion = true;
            manager.occlusionSettings.occlusionRate = 0.5f;
            CullingSphere house = new GameObject("House").AddComponent<CullingSphere>();
            house.Occludable = true;
            // The driving camera starts 20 units from the house, inside the 50-unit
            // OccludableDistance, while the distant one sits 200 away. The walls are expected to
            // stay shown while a camera within that distance sees them.
            house.OccludableDistance = 50f;
            RendererCullingBehaviour walls = Behaviour<RendererCullingBehaviour>(house, "Walls", LodLevel.VeryFar);
            Camera driving = new GameObject("Driving").AddComponent<Camera>();
            driving.transform.position = new Vector3(0f, 0f, -20f);
            Camera distant = new GameObject("Distant").AddComponent<Camera>();
            distant.transform.position = new Vector3(0f, 0f, -200f);
            scene.Resolve<ICullingService>().InitializeInScene(null);

            // Both levels lie within the walls' VeryFar limit, so only occlusion decides whether
            // they show.
            house.OnStateChanged(driving, true, LodLevel.Near);
            house.OnStateChanged(distant, true, LodLevel.Far);
            FrameLoop.RunFor(1.5f);
            manager.Queue.Flush();
            bool shownWhileTheDrivingCameraSeesIt = walls.GetComponent<Renderer>().enabled;
            // At 100 units both cameras are beyond 50, and the walls are expected to hide once
            // occlusion runs again.
            driving.transform.position = new Vector3(0f, 0f, -100f);
            FrameLoop.RunFor(1.5f);
            manager.Queue.Flush();

            Assert.True(shownWhileTheDrivingCameraSeesIt);
            Assert.False(walls.GetComponent<Renderer>().enabled);
        }

        [Fact]
        public void CullingChangesRunAFewAFrameHighPriorityFirstAndOnlyTheLatestOfEach()
        {
            DiContainer scene = CullingScene(out CullingManager manager);
            // Only one change is applied per frame, which makes the order of application visible
            // frame by frame.
            manager.changesPerFrame = 1;
            CullingSphere house = new GameObject("House").AddComponent<CullingSphere>();
            RendererCullingBehaviour far = Behaviour<RendererCullingBehaviour>(house, "FarDetail", LodLevel.VeryFar);
            far.useFixedPriority = true;
            // Fixed priorities replace whatever priority the behaviour would otherwise compute, so
            // the order below depends only on these values.
            far.fixedPriority = Priority.LOW;
            RendererCullingBehaviour near = Behaviour<RendererCullingBehaviour>(house, "NearDetail", LodLevel.VeryFar);
            near.useFixedPriority = true;
            near.fixedPriority = Priority.HIGH;
            Camera driving = new GameObject("Driving").AddComponent<Camera>();
            scene.Resolve<ICullingService>().InitializeInScene(null);

            // Two state changes in a row for one camera. Each behaviour keeps only its latest
            // change, so the queue holds 2 entries, one per behaviour, rather than 4.
            house.OnStateChanged(driving, true, LodLevel.Mid);
            house.OnStateChanged(driving, true, LodLevel.Far);
            int queued = manager.Queue.Count;
            // The first frame applies its one allowed change: the HIGH priority NearDetail turns
            // on and the LOW FarDetail stays off.
            FrameLoop.Step();
            bool[] afterOneFrame = { far.GetComponent<Renderer>().enabled, near.GetComponent<Renderer>().enabled };
            // The second frame applies the remaining LOW change and empties the queue.
            FrameLoop.Step();

            Assert.Equal(2, queued);
            Assert.Equal(new[] { false, true }, afterOneFrame);
            Assert.True(far.GetComponent<Renderer>().enabled);
            Assert.Equal(0, manager.Queue.Count);
        }
            [Fact]
        public void TunnelShowsItsInsideOnlyWhileACullingCameraIsInIt()
        {
            DiContainer scene = CullingScene(out CullingManager manager);
            CullingVolume tunnel = new GameObject("Tunnel").AddComponent<CullingVolume>();
            // The box is placed around z 100. The camera later moves from the origin to z 90,
            // inside the box, and then to z 200, outside it.
            tunnel.transform.position = new Vector3(0f, 0f, 100f);
            tunnel.size = new Vector3(10f, 10f, 50f);
            RendererVolumeBehaviour lights = new GameObject("TunnelLights").AddComponent<RendererVolumeBehaviour>();
            lights.transform.SetParent(tunnel.transform);
            // A new MeshRenderer starts enabled. The first check therefore shows the volume
            // turning it off while the camera is outside.
            lights.CulledRenderer = lights.gameObject.AddComponent<MeshRenderer>();
            tunnel.volumeBehaviours.Add(lights);
            Camera driving = new GameObject("Driving").AddComponent<Camera>();
            driving.gameObject.AddComponent<CullingCamera>();
            scene.Resolve<ICullingService>().InitializeInScene(null);

            // Half a second of frames gives the volume time to test the camera's position before
            // each reading.
            FrameLoop.RunFor(0.5f);
            bool outside = lights.CulledRenderer.enabled;
            driving.transform.position = new Vector3(0f, 1f, 90f);
            FrameLoop.RunFor(0.5f);
            bool inside = lights.CulledRenderer.enabled;
            driving.transform.position = new Vector3(0f, 1f, 200f);
            FrameLoop.RunFor(0.5f);

            Assert.False(outside);
            Assert.True(inside);
            // The volume's inside flag is cleared again once the camera has left.
            Assert.False(tunnel.Status.isInsideVolume);
            Assert.False(lights.CulledRenderer.enabled);
        }

        // 48 special screens, driver targets

        /// <summary>
        /// The special screen service as SimulationSceneInstaller binds it, from its prefab (the service, its screen
        /// manager with the screen database, and the canvas the screens go on), behind the global services it reads
        /// (the product's special screen setting and the screen layout).
        /// </summary>
        private static ISpecialScreenService SpecialScreens(DiContainer project, out SpecialScreenManager manager)
        {
            // The screen prefab only needs a RectTransform, which the service positions and sizes
            // when it shows the screen.
            GameObject resultsScreen = Resources.BuildPrefab(() =>
            {
                GameObject screen = new GameObject("ResultsScreen");
                screen.AddComponent<RectTransform>();
                return screen;
            });
            GameObject prefab = Resources.BuildPrefab(() =>
            {
                GameObject service = new GameObject("SpecialScreenService");
                service.AddComponent<Canvas>();
                SpecialScreenManager screens = service.AddComponent<SpecialScreenManager>();
                screens.ddbb = ScriptableObject.CreateInstance<SpecialScreenDatabase>();
                // The database maps the Results id to the screen prefab above, and ShowScreen
                // looks screens up in it.
                screens.ddbb.specialScreens.Add(new ScreenIdValuePair { id = SpecialScreenID.Results, screenGo = resultsScreen });
                service.AddComponent<SpecialScreenService>();
                return service;
            });
            // The global services are initialized first because the special screen service reads
            // the product's special screen setting and the screen layout when it initializes.
            project.Resolve<IProductService>().GlobalInitialization();
            project.Resolve<IGlobalCameraService>().GlobalInitialization();
            DiContainer scene = project.CreateSubContainer();
            // The concrete type is bound from the prefab, and the interface is bound to that same
            // instance through FromResolve, so both resolve to one object.
            scene.Bind<SpecialScreenService>().FromComponentInNewPrefab(prefab).AsSingle();
            scene.Bind<ISpecialScreenService>().To<SpecialScreenService>().FromResolve();
            ISpecialScreenService service = scene.Resolve<ISpecialScreenService>();
            service.InitializeInScene(null);
            // The manager sits on the same prefab instance as the service.
            manager = ((Component)service).GetComponent<SpecialScreenManager>();
            return service;
        }

        [Fact]
        public void SpecialScreenShowsOnceAtItsPlaceAndSizeUntilHiddenOrTheExerciseEnds()
        {
            ISpecialScreenService screens = SpecialScreens(ProjectContainer(), out SpecialScreenManager manager);

            // Shown twice: the second call is expected to move the one existing screen to x 200
            // rather than add a second one. Single below would throw if there were two.
            screens.ShowScreen(SpecialScreenID.Results, 100f, 50f, 640f, 360f);
            screens.ShowScreen(SpecialScreenID.Results, 200f, 50f, 640f, 360f);
            RectTransform shown = manager.GetComponentsInChildren<RectTransform>().Single(r => r.gameObject != manager.gameObject);
            Vector2 position = shown.anchoredPosition;
            Vector2 size = shown.sizeDelta;
            screens.HideScreen(SpecialScreenID.Results);
            // Destroy takes effect at the end of a frame, and a destroyed Unity object then
            // compares equal to null.
            FrameLoop.Step();
            bool hidden = shown == null;
            screens.ShowScreen(SpecialScreenID.Results, 100f, 50f, 640f, 360f);
            // Ending the exercise is expected to clear any shown screen as well.
            screens.OnExerciseEndInScene();
            FrameLoop.Step();

            Assert.True(screens.IsServiceReady);
            Assert.Equal(new Vector2(200f, 50f), position);
            Assert.Equal(new Vector2(640f, 360f), size);
            Assert.True(hidden);
            Assert.Empty(manager.GetComponentsInChildren<RectTransform>().Where(r => r.gameObject != manager.gameObject));
        }

        [Fact]
        public void SpecialScreenGoesToItsDisplayOrToItsSliceOfASharedOne()
        {
            DiContainer project = ProjectContainer();
            ProductService product = (ProductService)project.Resolve<IProductService>();
            // The default product's special screens are aimed at display 2, which is the Right
            // screen's own display in the ThreeOnThree layout.
            product._productDataSetting.GetDataModifier(ProductParams.TProduct.DEFAULT).ScreenData
                .GetSetting<SpecialScreenConfigurableSetting>(ProductParams.TScreenNumber.ONE).targetDisplay = 2;
            Screens("ThreeOnOne", (ScreenConfiguration.ScreenPosition.Left, 0), (ScreenConfiguration.ScreenPosition.Main, 0), (ScreenConfiguration.ScreenPosition.Right, 0));
            Screens("ThreeOnThree", (ScreenConfiguration.ScreenPosition.Left, 1), (ScreenConfiguration.ScreenPosition.Main, 0), (ScreenConfiguration.ScreenPosition.Right, 2));

            Configure(project, ("Product_Screens_Configuration", "ThreeOnOne"));
            // On ThreeOnOne all screens share display 0, so the canvas stays on 0. The screen's x
            // is expected to be offset by the Right strip's left edge: Screen.width * 2 / 3 in
            // integer arithmetic, then plus 100.
            SpecialScreens(project, out SpecialScreenManager shared).ShowScreen(SpecialScreenID.Results, 100f, 50f, 640f, 360f);
            Configure(project, ("Product_Screens_Configuration", "ThreeOnThree"));
            // A second scene is built from the same project under ThreeOnThree. Right now has its
            // own display 2, so the canvas targets it and x stays at 100.
            SpecialScreens(project, out SpecialScreenManager own).ShowScreen(SpecialScreenID.Results, 100f, 50f, 640f, 360f);

            Assert.Equal(0, shared.GetComponent<Canvas>().targetDisplay);
            Assert.Equal(Screen.width * 2 / 3 + 100f, shared.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x);
            Assert.Equal(2, own.GetComponent<Canvas>().targetDisplay);
            Assert.Equal(100f, own.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x);
        }

        private static IExerciseConfiguration YardExercise(DiContainer project)
        {
            // Loads the TM_YARD exercise from StreamingAssets through the training manager's
            // global service and wraps it as an exercise configuration.
            string path = Path.Combine(Player.Program.FindDataPath(), "StreamingAssets", "TrainingManager", "TM_YARD", "TM_YARD.tm");
            return new TellaDor.ExerciseConfiguration(project.Resolve<TellaDor.Services.TrainingManager.ITrainingManagerGlobalService>().LoadExercise(path));
        }

        [Fact]
        public void DriverTargetsTellAndKeepTheTargetsSet()
        {
            DiContainer project = ProjectContainer();
            DiContainer scene = project.CreateSubContainer();
            // The dummy infraction service satisfies the driver target service's infraction
            // dependency without raising anything.
            scene.BindInterfacesTo<TellaDor.Services.Infraction.DummyInfractionService>().AsSingle();
            scene.BindInterfacesTo<DriverTargetService>().AsSingle();
            IDriverTargetService targets = scene.Resolve<IDriverTargetService>();
            List<string> told = new List<string>();
            // Records each change as key:max, so both the order and the values of the two
            // SetTarget calls can be compared.
            targets.OnTargetChange += (key, value) => told.Add(key + ":" + ((RangeTargetValue)value).MaxValue);

            targets.InitializeInScene(YardExercise(project));
            targets.SetTarget(DriverTargetService.TargetKey.Tachometer, new RangeTargetValue(1500f, 2500f));
            // The second value replaces the first. Both calls notify, and GetTarget returns the
            // latest minimum of 1000.
            targets.SetTarget(DriverTargetService.TargetKey.Tachometer, new RangeTargetValue(1000f, 2000f));

            // The exercise's licence points are read at its end (ExerciseOutcomeTests) and as its infractions cost them (below).
            Assert.True(targets.IsServiceReady);
            Assert.Equal(new[] { "Tachometer:2500", "Tachometer:2000" }, told);
            Assert.Equal(1000f, ((RangeTargetValue)targets.GetTarget(DriverTargetService.TargetKey.Tachometer)).MinValue);
            // A key that was never set gives null.
            Assert.Null(targets.GetTarget(DriverTargetService.TargetKey.Brake));
        }

        /// <summary>
        /// The infraction service's part that the driver target reads: the scene's infractions, told to whoever
        /// subscribed to any infraction.
        /// </summary>
        private class InfractionsOfTheScene : TellaDor.Services.Infraction.DummyInfractionService, TellaDor.Services.Infraction.IInfractionService
        {
            /// <summary>
            /// The event lives here. The new methods hide the base's methods, and because the class
            /// lists IInfractionService again, interface calls map to these methods, so subscribers
            /// reach OnAny.
            /// </summary>
            private event Action<TellaDor.Services.Infraction.InfractionEventData> OnAny;
            public new void SubscribeAnyInfraction(Action<TellaDor.Services.Infraction.InfractionEventData> callback) { OnAny += callback; }
            public new void UnSubscribeAnyInfraction(Action<TellaDor.Services.Infraction.InfractionEventData> callback) { OnAny -= callback; }
            public void Raise(TellaDor.Services.Infraction.InfractionId id)
            {
                // Only the id varies. The other event fields are fixed, since the listeners here
                // react to the id.
                OnAny?.Invoke(new TellaDor.Services.Infraction.InfractionEventData(id, TellaDor.Services.Infraction.Category.Security, 1, "", 0f, 0));
            }
        }

        [Fact]
        public void LicencePointsDropByTheExercisesPriceOfAnInfractionAndNotForOneItLeavesOutNorAfterTheScene()
        {
            DiContainer project = ProjectContainer();
            DiContainer scene = project.CreateSubContainer();
            InfractionsOfTheScene infractions = new InfractionsOfTheScene();
            // Bound FromInstance so the test keeps a reference it can call Raise on.
            scene.BindInterfacesTo<InfractionsOfTheScene>().FromInstance(infractions);
            scene.BindInterfacesTo<DriverTargetService>().AsSingle();
            IDriverTargetService targets = scene.Resolve<IDriverTargetService>();
            IExerciseConfiguration exercise = YardExercise(project);
            // Adds an infraction entry priced at 4 points. The assertions expect the belt
            // infraction to cost it and the stalled one to cost nothing, and the expected 8 means
            // the yard exercise starts from 12 points (12 - 4).
            exercise.ExerciseTemplate.TrainingManagerExercise.Infractions.Add(new TrainingManager.TMInfraction("3", 4));

            targets.InitializeInScene(exercise);
            infractions.Raise(TellaDor.Services.Infraction.InfractionId.SecurityBelt);
            int afterTheBelt = targets.CurrentPoints;
            infractions.Raise(TellaDor.Services.Infraction.InfractionId.Stalled);
            int afterAFreeOne = targets.CurrentPoints;
            // After FinalizeInScene the service no longer follows infractions, so a further belt
            // infraction leaves the points at 8.
            targets.FinalizeInScene();
            infractions.Raise(TellaDor.Services.Infraction.InfractionId.SecurityBelt);

            // The floor of -99 is taken through the exercise's end (ExerciseOutcomeTests).
            Assert.Equal(8, afterTheBelt);
            Assert.Equal(8, afterAFreeOne);
            Assert.Equal(8, targets.CurrentPoints);
        }
            // 36 cameras: the logic camera factory and the pivots

        /// <summary>
        /// A scene container under the project one, filled by AWSCameraInstaller with the inspector values of the
        /// simulation scene (the player's logic camera template and camera prefabs), with the scene services its cameras
        /// and pivots are given by the other simulation installers (object creation, vehicle, environment).
        /// </summary>
        private static DiContainer CameraScene(DiContainer project)
        {
            DiContainer scene = project.CreateSubContainer();
            GameObject context = new GameObject("SceneContext");
            // SceneBuilder adds the installer by type name and sets its serialized fields from the
            // named player assets.
            Component installer = Player.SceneBuilder.Add(context, "AWSCameraInstaller");
            Player.SceneBuilder.Fill(installer, "installSettings.debugCameraService", "TellaDor.Services.DebugCameraService");
            Player.SceneBuilder.Fill(installer, "cameraService", "TellaDor.Services.AWSCameraService");
            Player.SceneBuilder.Fill(installer, "environmentCameraTemplate", "UnityEngine.Camera");
            Player.SceneBuilder.Fill(installer, "globalCameraTemplate", "UnityEngine.Camera");
            Player.SceneBuilder.Fill(installer, "passengerCameraTemplate", "UnityEngine.Camera");
            Player.SceneBuilder.Fill(installer, "cameraSettings", "VehicleCameraSettings");
            Player.SceneBuilder.Set(installer, "logicCameraTemplate", Player.Fsms.LogicCamera());
            // These are the scene services that the camera installer's cameras and pivots are
            // given.
            scene.BindInterfacesTo<GameObjectCreationService>().FromNewComponentOnNewGameObject().AsSingle();
            scene.Bind<VehicleDynamics.IVehicleService>().FromInstance(new GameObject("VehicleService").AddComponent<VehicleDynamics.VehicleService>());
            scene.BindInterfacesTo<TellaDor.Services.EnvironmentService.DebugEnvironmentService>().FromNewComponentOnNewGameObject().AsSingle();
            // Injecting first sets the installer's Container. InstallBindings then adds the camera
            // bindings to this scene container.
            scene.Inject(installer);
            ((MonoInstaller)installer).InstallBindings();
            return scene;
        }

        private static LogicCameraSetting CameraSetting(string id, ScreenConfiguration.ScreenPosition location)
        {
            LogicCameraSetting setting = Player.SceneBuilder.Serialized(ScriptableObject.CreateInstance<LogicCameraSetting>());
            setting.Id = id;
            setting.ScreenConfigurations.Add(new LogicCameraSetting.CameraScreenConfiguration { Location = location });
            return setting;
        }

        [Fact]
        public void CameraFactoryBuildsEachLogicCameraFromTheTemplateWithItsOwnSetting()
        {
            DiContainer project = ProjectContainer();
            // The global screen layout is initialized before any logic camera is created from it.
            project.Resolve<IGlobalCameraService>().GlobalInitialization();
            IFactory<LogicCameraSetting, CamParams, ILogicCamera> factory = CameraScene(project).Resolve<IFactory<LogicCameraSetting, CamParams, ILogicCamera>>();
            // The id is padded with spaces. The expected name, LogicCamera [Main], shows it
            // trimmed.
            LogicCameraSetting main = CameraSetting(" Main ", ScreenConfiguration.ScreenPosition.MainRight);
            LogicCameraSetting mirror = CameraSetting("Mirror", ScreenConfiguration.ScreenPosition.MainRight);

            // Each Create call instantiates the template anew, so the two cameras get separate
            // game objects and keep their own settings.
            ILogicCamera driving = factory.Create(main, new CamParams());
            ILogicCamera rear = factory.Create(mirror, new CamParams());

            Assert.Same(main, driving.Setting);
            Assert.Same(mirror, rear.Setting);
            Assert.Equal("LogicCamera [Main]", driving.CameraGameObject.name);
            Assert.Equal("LogicCamera [Mirror]", rear.CameraGameObject.name);
            Assert.NotSame(driving.CameraGameObject, rear.CameraGameObject);
        }

        /// <summary>
        /// A vehicle prefab with its camera pivot, of the given pivot types (each with its active flag).
        /// </summary>
        private static GameObject PivotPrefab(string name, params (TellaDor.Services.AWSCamera.PIVOT_TYPE type, bool active)[] types)
        {
            // Builds a vehicle prefab with a child Pivot component, listing each pivot type with
            // its active flag.
            return Resources.BuildPrefab(() =>
            {
                GameObject vehicle = new GameObject(name);
                GameObject pivotObject = new GameObject("Pivot");
                pivotObject.transform.SetParent(vehicle.transform);
                TellaDor.Services.AWSCamera.Pivot pivot = pivotObject.AddComponent<TellaDor.Services.AWSCamera.Pivot>();
                foreach ((TellaDor.Services.AWSCamera.PIVOT_TYPE type, bool active) in types)
                {
                    pivot.Pivots.Add(new TellaDor.Services.AWSCamera.PivotTypeIsUsed(type, active));
                }
                return vehicle;
            });
        }

        [Fact]
        public void PivotsOfSpawnedVehiclesAreCycledPerMonitorWrappingAround()
        {
            DiContainer scene = CameraScene(ProjectContainer());
            PivotHandler pivots = scene.Resolve<PivotHandler>();
            IGameObjectCreationService creation = scene.Resolve<IGameObjectCreationService>();
            var driving = TellaDor.Services.AWSCamera.PIVOT_TYPE.DRIVING;
            var external = TellaDor.Services.AWSCamera.PIVOT_TYPE.EXTERNAL;

            // The expected count of three pivots leaves out the Trailer, whose driving flag is
            // off. The external cycle Truck, Bus, Truck leaves out the Car, whose external flag is
            // off.
            creation.Create(PivotPrefab("Truck", (driving, true), (external, true)));
            creation.Create(PivotPrefab("Trailer", (driving, false), (external, true)));
            creation.Create(PivotPrefab("Bus", (driving, true), (external, true)));
            creation.Create(PivotPrefab("Car", (driving, true), (external, false)));
            // Advances the external pivot on the chosen camera and prints one name per camera
            // slot: PI first, then PO, with - for an empty slot. The (Clone) suffix added by
            // instantiation is stripped.
            Func<APPLY_ON_CAMERA, string> next = on =>
            {
                pivots.NextPivot(PIVOT_SOURCE.LOCAL, external, on, out List<TellaDor.Services.AWSCamera.Pivot> shown);
                return string.Join("/", shown.Select(p => p == null ? "-" : p.transform.parent.name.Replace("(Clone)", "")));
            };

            // Three steps on the PI camera wrap around: Truck, Bus, then Truck again, while the PO
            // slot stays empty.
            string[] onInstructor = { next(APPLY_ON_CAMERA.PI_CAMERA), next(APPLY_ON_CAMERA.PI_CAMERA), next(APPLY_ON_CAMERA.PI_CAMERA) };
            // The PO camera keeps its own position in the cycle, so its first step gives Truck.
            string onOperator = next(APPLY_ON_CAMERA.PO_CAMERA);
            // BOTH advances each camera's position: PI moves from Truck to Bus, and PO moves from
            // Truck to Bus.
            string onBoth = next(APPLY_ON_CAMERA.BOTH);
            // The REMOTE source holds no pivots, so GetPivotsByType gives null and NextPivot fills
            // both slots with null.
            pivots.NextPivot(PIVOT_SOURCE.REMOTE, external, APPLY_ON_CAMERA.PI_CAMERA, out List<TellaDor.Services.AWSCamera.Pivot> remote);

            Assert.Equal(3, pivots.Pivots.Length);
            Assert.Equal(new[] { "Truck/-", "Bus/-", "Truck/-" }, onInstructor);
            Assert.Equal("-/Truck", onOperator);
            Assert.Equal("Bus/Bus", onBoth);
            Assert.Null(pivots.GetPivotsByType(PIVOT_SOURCE.REMOTE, external));
            Assert.Equal(new TellaDor.Services.AWSCamera.Pivot[] { null, null }, remote);
        }

        [Fact]
        public void TheCameraConfiguratorsResetPutsBackACameraTiltedBeyondItsSliders()
        {
            // Loads the full free-practice exercise world and takes its camera service.
            IAWSCameraService cameras = PlayerWorld.LoadExercise("FREE_PRACTICE").Resolve<IAWSCameraService>();
            // Tilted 10 degrees up, read back as 350.
            cameras.MainCamera.localEulerAngles = new Vector3(-10f, 0f, 0f);
            Vector3 pose = cameras.MainCamera.localEulerAngles;
            GameObject service = ((Component)cameras).gameObject;
            new GameObject("ConfiguratorCanvas").transform.SetParent(service.transform);
            AWSCameraConfigurator configurator = service.AddComponent<AWSCameraConfigurator>();
            // Every public field of the configurator gets a fresh object with a component of that
            // field's type, so it can run without its UI prefab.
            foreach (System.Reflection.FieldInfo field in typeof(AWSCameraConfigurator).GetFields())
            {
                field.SetValue(configurator, new GameObject(field.Name).AddComponent(field.FieldType));
            }
            foreach (UnityEngine.UI.Slider slider in new[] { configurator.sliderTransformX, configurator.sliderTransformY, configurator.sliderTransformZ })
            {
                slider.minValue = -10f;
                slider.maxValue = 10f;
            }
            // Injected from the project container after the fields are filled, so its injection
            // sees every control already in place.
            ProjectContext.Instance.Container.Inject(configurator);

            // The rotation slider is moved before the reset, so the reset has something to undo.
            configurator.sliderRotationX.value = 5f;
            configurator.resetAll.onClick.Invoke();

            // The expected value is the pose read back after tilting, before any slider moved.
            Assert.Equal(pose.x, cameras.MainCamera.localEulerAngles.x, 3);
        }
            // 30 passengers and bus stops

        [Fact]
        public void PassengersInstallerGivesTheTruckTheBasicServiceWhichTheSceneReadies()
        {
            DiContainer project = ProjectContainer();
            // The vehicle database and the context's vehicle type are set before the installer
            // runs, and the assertion expects the truck to get the basic service.
            project.Resolve<IVehicleDatabaseService>().GlobalInitialization();
            project.Resolve<IContextService>().ValidateParameters(new Dictionary<string, string> { { "VEHICLE_TYPE", Player.VehicleData.TruckMenuKey } });
            DiContainer scene = project.CreateSubContainer();
            GameObject context = new GameObject("SceneContext");
            Component installer = Player.SceneBuilder.Add(context, "TellaDor.Services.Passengers.PassengersSceneInstaller");
            Player.SceneBuilder.Fill(installer, "servicePrefab", "TellaDor.Services.Passengers.PassengersService");
            Player.SceneBuilder.Fill(installer, "basicServicePrefab", "BasicPassengersService");
            // Injecting first sets the installer's Container, and InstallBindings then binds the
            // passengers service into this scene container.
            scene.Inject(installer);
            ((MonoInstaller)installer).InstallBindings();

            IPassengersService passengers = scene.Resolve<IPassengersService>();
            passengers.InitializeInScene(null);

            Assert.IsType<BasicPassengersService>(passengers);
            // The same instance is expected to answer both as the passengers service and as the
            // scene service.
            Assert.Same(passengers, scene.Resolve<ISceneService>());
            Assert.True(passengers.IsServiceReady);
            Assert.False(passengers.AnyRequest());
        }

        [Fact]
        public void PassengerTakesTheNearestFreeSeatBeforeAnyStandingPlace()
        {
            ProjectContainer();
            Transform bus = new GameObject("Bus").transform;
            Func<string, TellaDor.Services.Passengers.Pose, Vector3, TellaDor.Services.Passengers.PlaceDescriptor> place = (name, pose, at) =>
            {
                TellaDor.Services.Passengers.PlaceDescriptor descriptor = new GameObject(name).AddComponent<TellaDor.Services.Passengers.PlaceDescriptor>();
                descriptor.pose = pose;
                descriptor.transform.position = at;
                return descriptor;
            };
            // Places in the bus: the rear seat at z 10, a standing place at z 0.5, and the front
            // seat at z 1.
            TellaDor.Services.Passengers.PlaceManager places = TellaDor.Services.Passengers.PlaceManager.Create("Places", bus, new[]
            {
                place("RearSeat", TellaDor.Services.Passengers.Pose.Seat, new Vector3(0f, 0f, 10f)),
                place("Standing", TellaDor.Services.Passengers.Pose.Stand, new Vector3(0f, 0f, 0.5f)),
                place("FrontSeat", TellaDor.Services.Passengers.Pose.Seat, new Vector3(0f, 0f, 1f)),
            });
            List<float> taken = new List<float>();

            // Takes the best free place from the origin until none is left. Each place is reserved
            // so the next call skips it.
            for (TellaDor.Services.Passengers.Place free = places.GetBetterPlace(Vector3.zero); free != null; free = places.GetBetterPlace(Vector3.zero))
            {
                taken.Add(free.Postion.z);
                free.Reserve();
            }
            int freeWhenFull = places.CountFreePlaces();
            bool anyWhenFull = places.GetFreePlace() != null;
            // The rear seat and the standing place are released, so 2 places are expected to be
            // free again.
            places.Single(p => p.Postion.z == 10f).Release();
            places.Single(p => p.Postion.z == 0.5f).Release();

            // Seats come first, nearest first: the front seat (1), then the rear seat (10), and
            // only then the standing place (0.5), though it is nearest.
            Assert.Equal(new[] { 1f, 10f, 0.5f }, taken);
            Assert.Equal(0, freeWhenFull);
            Assert.False(anyWhenFull);
            // From (0,50,9) the rear seat lies about 50.01 away, the front seat about 50.64 and
            // the standing place about 50.72, so the rear seat is closest.
            Assert.Equal(10f, places.GetClosestPlace(new Vector3(0f, 50f, 9f)).Postion.z);
            Assert.Equal(2, places.CountFreePlaces());
        }

        [Fact]
        public void StopRequestsWithNoBusStopSelectedAreHeldPerPassengerType()
        {
            ProjectContainer();
            TellaDor.Services.Passengers.BusStopPassengersManager stops = new GameObject("BusStops").AddComponent<TellaDor.Services.Passengers.BusStopPassengersManager>();
            // No bus stop descriptors are given, so no stop is selected when requests arrive.
            stops.Init(new TellaDor.Services.Passengers.BusStopPassengersDescriptor[0]);

            stops.RequestStop(TellaDor.Services.Passengers.PassengerType.Handicapped);
            // A Handicapped request leaves Common unrequested, and AnyRequest sees the held
            // request.
            bool[] requested = { stops.IsStopRequested(TellaDor.Services.Passengers.PassengerType.Common), stops.IsStopRequested(TellaDor.Services.Passengers.PassengerType.Handicapped), stops.AnyRequest() };
            stops.ClearRequest(TellaDor.Services.Passengers.PassengerType.Handicapped);

            Assert.Equal(new[] { false, true, true }, requested);
            // Clearing the only held type leaves no request at all.
            Assert.False(stops.AnyRequest());
            stops.Finish();
        }
            // 37 scene audio

        /// <summary>
        /// A scene container under the project one with the data bus (DataBusInstaller and its bus prefab), the scene's
        /// infractions and the scene audio service as VehicleAdditionalComponentsInstaller binds it, from its prefab with
        /// the seat belt alarm (its manager and audio source) under it, with the vehicle sounds' factory, and a vehicle service.
        /// </summary>
        private static DiContainer AudioScene(out InfractionsOfTheScene infractions)
        {
            DiContainer scene = ProjectContainer().CreateSubContainer();
            // The data bus installer sits on a scene-context object with its bus prefab set, and
            // is injected and installed into this scene container.
            DataBusInstaller bus = new GameObject("SceneContext").AddComponent<DataBusInstaller>();
            bus.dataBusService = Player.SceneBuilder.Prefab("DataBusService", "LiveDataBusService");
            scene.Inject(bus);
            bus.InstallBindings();
            infractions = new InfractionsOfTheScene();
            scene.BindInterfacesTo<InfractionsOfTheScene>().FromInstance(infractions);
            // The audio prefab carries the seat belt alarm as a child, so the service and its
            // manager are instantiated together.
            GameObject sceneAudio = Resources.BuildPrefab(() =>
            {
                GameObject audio = new GameObject("SceneAudio");
                audio.AddComponent<TellaDor.Services.Audio.SceneAudioService>();
                SeatBelt(audio.transform);
                return audio;
            });
            scene.BindInterfacesTo<TellaDor.Services.Audio.SceneAudioService>().FromComponentInNewPrefab(sceneAudio).AsSingle();
            // Binds the factory the scene audio service uses to create vehicle sounds from an
            // array of prefabs under a parent.
            scene.BindIFactory<GameObject[], GameObject, bool>().FromFactory<VehicleSoundsFactory>();
            scene.Bind<VehicleDynamics.IVehicleService>().FromInstance(new GameObject("VehicleService").AddComponent<VehicleDynamics.VehicleService>());
            return scene;
        }

        private static TellaDor.Services.Audio.Managers.SeatBeltAudioManager SeatBelt(Transform parent)
        {
            GameObject alarm = new GameObject("SeatBeltAlarm");
            alarm.transform.SetParent(parent);
            TellaDor.Services.Audio.Managers.SeatBeltAudioManager manager = alarm.AddComponent<TellaDor.Services.Audio.Managers.SeatBeltAudioManager>();
            // The manager's alarm source sits on the same object, and the tests read its
            // isPlaying.
            manager.seatBeltAudio = alarm.AddComponent<AudioSource>();
            return manager;
        }

        [Fact]
        public void SeatBeltAlarmSoundsOnTheBeltInfractionUntilTheBeltIsFastenedOrTheKeyTurnedOff()
        {
            DiContainer scene = AudioScene(out InfractionsOfTheScene infractions);
            IDataBusService bus = scene.Resolve<IDataBusService>();
            // The bus and the infractions are readied before the audio service here. The next test
            // uses the reverse order.
            bus.InitializeInScene(null);
            infractions.InitializeInScene(null);
            TellaDor.Services.Audio.ISceneAudioService audio = scene.Resolve<TellaDor.Services.Audio.ISceneAudioService>();
            AudioSource alarm = ((Component)audio).GetComponentInChildren<AudioSource>();

            audio.InitializeInScene(null);
            // An infraction other than the belt leaves the alarm silent.
            infractions.Raise(TellaDor.Services.Infraction.InfractionId.Stalled);
            bool onAnotherInfraction = alarm.isPlaying;
            infractions.Raise(TellaDor.Services.Infraction.InfractionId.SecurityBelt);
            bool onTheBelt = alarm.isPlaying;
            // Writing Belt true on the data bus is expected to stop the alarm.
            bus.Write(DataBusKey.Belt, true);
            bool fastened = alarm.isPlaying;
            // The alarm is raised again, then the ignition key is written as -1. The alarm is
            // expected to end up silent.
            infractions.Raise(TellaDor.Services.Infraction.InfractionId.SecurityBelt);
            bus.Write(DataBusKey.IgnitionKey, -1);

            Assert.True(audio.IsServiceReady);
            Assert.False(onAnotherInfraction);
            Assert.True(onTheBelt);
            Assert.False(fastened);
            Assert.False(alarm.isPlaying);
        }

        [Fact]
        public void AudioManagerAddedAfterTheSceneStartedOrWhoseServicesGetReadyLaterStillReacts()
        {
            DiContainer scene = AudioScene(out InfractionsOfTheScene infractions);
            IDataBusService bus = scene.Resolve<IDataBusService>();
            TellaDor.Services.Audio.ISceneAudioService audio = scene.Resolve<TellaDor.Services.Audio.ISceneAudioService>();
            // The audio service is initialized before the bus and the infractions are ready.
            audio.InitializeInScene(null);
            // This manager is created outside the audio prefab after the scene started, and is
            // injected from the scene container.
            TellaDor.Services.Audio.Managers.SeatBeltAudioManager late = SeatBelt(new GameObject("Cabin").transform);
            scene.InjectGameObject(late.gameObject);

            // The services the manager listens to become ready only now, and the alarm must still
            // react to them.
            bus.InitializeInScene(null);
            infractions.InitializeInScene(null);
            infractions.Raise(TellaDor.Services.Infraction.InfractionId.SecurityBelt);
            bool lateSounds = late.seatBeltAudio.isPlaying;
            bus.Write(DataBusKey.Belt, true);

            Assert.True(lateSounds);
            Assert.False(late.seatBeltAudio.isPlaying);
            // The prefab's own alarm is also expected to be silent after the belt is fastened.
            Assert.False(((Component)audio).GetComponentInChildren<AudioSource>().isPlaying);
        }
            // 53 the PlayMaker action library

        [Fact]
        public void FsmOfTheProjectsActionsReadsTheContextAndBranchesOnTheStudent()
        {
            DiContainer project = ProjectContainer();
            IContextService context = project.Resolve<IContextService>();
            // The assertion expects the student check to send this id to the Guest state.
            context.CurrentStudent.ID = "-3";
            DiContainer scene = project.CreateSubContainer();
            scene.Bind<VehicleDynamics.IVehicleService>().FromInstance(new GameObject("VehicleService").AddComponent<VehicleDynamics.VehicleService>());
            Player.FsmBuilder b = new Player.FsmBuilder("ExerciseChecks", "Checks");
            HutongGames.PlayMaker.FsmFloat speed = b.Var<HutongGames.PlayMaker.FsmFloat>("speed");
            // Starts at 42, so GetSpeed can be seen overwriting it with the vehicle service's 0.
            speed.Value = 42f;
            b.State("Read",
                    Player.FsmBuilder.Action("TellaDor.PlayMaker.Actions.GetConfigurationValueAction", "configurationKey", "Product_Root", "storeConfigurationValueIn", b.Var<HutongGames.PlayMaker.FsmString>("root")),
                    Player.FsmBuilder.Action("TellaDor.PlayMaker.Actions.SetContextStringVariableAction", "variableName", "Plate", "variableValue", "1234-ABC"),
                    Player.FsmBuilder.Action("TellaDor.PlayMaker.Actions.GetSpeed", "speedInKmPerHour", speed),
                    Player.FsmBuilder.Action("TellaDor.PlayMaker.Actions.CheckStudentIdAction", "NewStudentEvent", "NEW", "RegisteredStudentEvent", "REGISTERED", "GuestStudentEvent", "GUEST"))
                .State("Guest",
                    Player.FsmBuilder.Action("TellaDor.PlayMaker.Actions.GetContextStringVariableAction", "variableName", "Plate", "variableValue", b.Var<HutongGames.PlayMaker.FsmString>("plate")))
                .State("Registered")
                .State("New");
            // Each event raised by the student check leads from Read to the state of the same
            // name.
            b.On("Read", "GUEST", "Guest").On("Read", "REGISTERED", "Registered").On("Read", "NEW", "New");
            GameObject fsm = b.Start("Read");
            // The scene container is injected into the FSM's object, and FsmInjector then injects
            // the FSM's actions, so they can resolve services such as the vehicle service.
            scene.InjectGameObject(fsm);
            fsm.GetComponent<FsmInjector>().InjectFsmActions();

            // Two frames let Read's actions run and let the GUEST transition reach Guest and run
            // its action.
            FrameLoop.Run(2);

            Assert.Equal("Guest", fsm.GetComponent<PlayMakerFSM>().ActiveStateName);
            Assert.Equal("SIM", b.Var<HutongGames.PlayMaker.FsmString>("root").Value);
            Assert.Equal("1234-ABC", b.Var<HutongGames.PlayMaker.FsmString>("plate").Value);
            Assert.Equal("1234-ABC", context.GetVariableValue<string>("Plate"));
            Assert.Equal(0f, speed.Value);
        }
            // 43 frame rate

        [Fact]
        public void FrameRateServiceMeasuresTheFramesASecondAndTakesTheMirrorCamerasOver()
        {
            DiContainer scene = ProjectContainer().CreateSubContainer();
            GameObject prefab = Resources.BuildPrefab(() =>
            {
                GameObject service = new GameObject("FrameRateService");
                TellaDor.Services.FrameRateService.FrameRateService frameRate = service.AddComponent<TellaDor.Services.FrameRateService.FrameRateService>();
                // The frame-rate service gets a fresh setting asset and an FPS counter on the same
                // object.
                frameRate.FrameRateSetting = ScriptableObject.CreateInstance<TellaDor.Services.FrameRateService.FrameRateSetting>();
                frameRate.FpsCounter = service.AddComponent<TellaDor.Services.FrameRateService.FPSCounter>();
                return service;
            });
            scene.BindInterfacesTo<TellaDor.Services.FrameRateService.FrameRateService>().FromComponentInNewPrefab(prefab).AsSingle();
            // These are the services the frame-rate service reads: the cameras, the vehicle and
            // the environment.
            scene.Bind<IAWSCameraService>().FromInstance(new GameObject("AWSCameraService").AddComponent<AWSCameraService>());
            scene.Bind<VehicleDynamics.IVehicleService>().FromInstance(new GameObject("VehicleService").AddComponent<VehicleDynamics.VehicleService>());
            scene.BindInterfacesTo<TellaDor.Services.EnvironmentService.DebugEnvironmentService>().FromNewComponentOnNewGameObject().AsSingle();
            IFrameRateService frameRates = scene.Resolve<IFrameRateService>();
            Camera mirror = new GameObject("RearviewMirror").AddComponent<Camera>();
            // The loop's step is saved so finally can restore it, since this test changes it to
            // 1/20.
            float step = FrameLoop.DeltaTime;
            try
            {
                frameRates.InitializeInScene(null);
                frameRates.SubscribeCamera(mirror, TellaDor.Services.FrameRateService.Priority.MID_LOW, null);
                // Just over a second at the loop's default step, with a reading expected between
                // 58 and 62.
                FrameLoop.RunFor(1.01f);
                int atSixty = frameRates.CurrentFps;
                // At 1/20 s per frame the measured rate should fall to about 20. At that rate the
                // mirror, subscribed at MID_LOW, is expected to be switched off.
                FrameLoop.DeltaTime = 1f / 20f;
                FrameLoop.RunFor(1.01f);

                Assert.True(frameRates.IsServiceReady);
                Assert.InRange(atSixty, 58, 62);
                Assert.InRange(frameRates.CurrentFps, 18, 22);
                Assert.False(mirror.enabled);
                // A priority value outside the defined ones is expected to throw
                // ArgumentOutOfRangeException.
                Assert.Throws<ArgumentOutOfRangeException>(() => { frameRates.SubscribeCamera(mirror, (TellaDor.Services.FrameRateService.Priority)7, null); });
            }
            finally
            {
                // Restores the saved step even when an assertion fails, so later tests run at the
                // usual rate.
                FrameLoop.DeltaTime = step;
            }
        }
    }
}
