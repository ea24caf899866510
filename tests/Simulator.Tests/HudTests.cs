/*
 * Tests the HUD against a started player: screen changes through the GUI service, how descriptors
 * get their components, dashboard lamps and gauges driven by data bus writes, and instructor
 * panels driven by telemetry messages over a host network. Helper methods build each context.
 * StartedGuiService starts the player world again whenever the project context is missing or its
 * GUI is not ready. DashboardScreen adds a scene sub-container with a fresh live data bus and a
 * screen holding one descriptor. InstructorTelemetryScene starts the network and binds a telemetry
 * service. The project context is static, so a screen that one test leaves current or static is
 * still there for the next.
 */
using System.Linq;
using TellaDor;
using TellaDor.Exceptions;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, but the player world lives in static state, so
    /// these helpers are static and rebuild only what a test needs.
    /// </summary>
    public class HudTests
    {
        /// <summary>
        /// The GUI service of the started player, once its global services have initialized it.
        /// </summary>
        private static IGUIService StartedGuiService()
        {
            // A project that a former test filled without the player's start never initializes its GUI: start afresh.
            if (!ProjectContext.HasInstance || !ProjectContext.Instance.Container.Resolve<IGUIService>().IsServiceReady)
            {
                // The old context is destroyed first, so Start builds a new one with freshly
                // initialized global services rather than reusing the former container.
                PlayerWorld.DestroyProjectContext();
                PlayerWorld.Start();
            }

            // Resolved again after the possible restart, because an instance resolved before it
            // would belong to the destroyed context.
            IGUIService gui = ProjectContext.Instance.Container.Resolve<IGUIService>();
            // RunUntil steps frames until the GUI reports ready, with 300 as its bound; if the GUI
            // is still not ready at that point, the assertion fails the test.
            Assert.True(FrameLoop.RunUntil(() => gui.IsServiceReady, 300));
            return gui;
        }

        /// <summary>
        /// A screen (HSCR_Empty) with one child descriptor, injected by a container of the in-game scene that
        /// DataBusInstaller fills with its live bus prefab, under the global container and its descriptors map.
        /// </summary>
        private static AbstractHScreen DashboardScreen<T>(out T descriptor, out IDataBusService bus) where T : AbstractHComponentDescriptor
        {
            // Same as the three-argument overload, for tests that never need the scene container.
            return DashboardScreen(out descriptor, out bus, out _);
        }

        private static AbstractHScreen DashboardScreen<T>(out T descriptor, out IDataBusService bus, out DiContainer scene) where T : AbstractHComponentDescriptor
        {
            // Called only for its effect, a ready project context, because the sub-container below
            // is created from it.
            StartedGuiService();
            // A sub-container keeps the scene's bus binding out of the project container while
            // still resolving what the project binds.
            scene = ProjectContext.Instance.Container.CreateSubContainer();
            // One live bus at a time, as one simulation scene at a time holds it.
            foreach (LiveDataBusService former in Object.FindObjectsOfType<LiveDataBusService>())
            {
                // DestroyImmediate removes each former bus now. Destroy would wait until the end
                // of the frame, so an old bus would still exist beside the new one.
                Object.DestroyImmediate(former.gameObject);
            }
            DataBusInstaller installer = new GameObject("SceneContext").AddComponent<DataBusInstaller>();
            installer.dataBusService = Player.SceneBuilder.Prefab("DataBusService", "LiveDataBusService");
            // The installer is injected with the scene container before InstallBindings runs, so
            // its bindings go into that container.
            scene.Inject(installer);
            installer.InstallBindings();
            bus = scene.Resolve<IDataBusService>();
            // The bus is initialized before the screen is injected or shown, so components that
            // read or subscribe on show find it running.
            bus.InitializeInScene(null);

            GameObject screen = new GameObject("DashboardScreen", typeof(RectTransform), typeof(HSCR_Empty));
            GameObject panel = new GameObject("Panel", typeof(RectTransform));
            panel.transform.SetParent(screen.transform);
            descriptor = panel.AddComponent<T>();
            // Injects every component on the screen and on its Panel child, including the
            // descriptor of type T.
            scene.InjectGameObject(screen);
            return screen.GetComponent<HSCR_Empty>();
        }

        /// <summary>
        /// Gives the descriptor an Image parented under it, so it stays inside the screen's
        /// hierarchy. Tests read its color alpha: 1 means lit and 0 means dark.
        /// </summary>
        private static Image Lamp(AbstractHComponentDescriptor panel)
        {
            GameObject lamp = new GameObject("Lamp", typeof(RectTransform), typeof(Image));
            lamp.transform.SetParent(panel.transform);
            return lamp.GetComponent<Image>();
        }

        [Fact]
        public void ChangeScreenShowsTheNewScreenAndHidesThePrevious()
        {
            IGUIService gui = StartedGuiService();
            gui.ChangeScreen(Player.Gui.LoginScreen);
            AbstractHScreen login = (AbstractHScreen)gui.CurrentScreen;

            gui.ChangeScreen(Player.Gui.LoadingExercise);

            // IsType both checks the type and returns the typed screen for the checks that follow.
            AbstractHScreen loading = Assert.IsType<HSCR_LoadingSimulatorScreen>(gui.CurrentScreen);
            Assert.True(loading.gameObject.activeInHierarchy);
            // activeSelf checks the login screen's own flag, so a deactivated parent cannot make
            // this check pass.
            Assert.False(login.gameObject.activeSelf);
        }

        [Fact]
        public void AScreenGivesEachDescriptorTheComponentThatTheMapNames()
        {
            IGUIService gui = StartedGuiService();
            // A FreeExercise whose State is "0" should show the free practice entry and hide the
            // teaching plan entry, as the last two assertions check.
            gui.ChangeScreen(Player.Gui.MainMenu, new FreePracticeScreenData { FreeExercise = new FreeExercise { State = "0" } });

            HDES_MainMenu menu = ((AbstractHScreen)gui.CurrentScreen).GetComponentInChildren<HDES_MainMenu>();
            HCOM_MainMenu component = menu.GetComponent<HCOM_MainMenu>();
            // Same checks reference identity: the component must hold this exact descriptor, not
            // another one of the same type.
            Assert.Same(menu, component.ComponentDescriptor);
            Assert.True(menu.FreePracticeSelectable.gameObject.activeSelf);
            Assert.False(menu.TeachingPlanSelectable.gameObject.activeSelf);
        }

        [Fact]
        public void ATeachingPlanWithoutCoursesShowsOnlyItsHeader()
        {
            IGUIService gui = StartedGuiService();
            // An empty Course array leaves one unselectable button, which is the header, so Single
            // proves that no course rows were added.
            gui.ChangeScreen(Player.Gui.Courses, new FreePracticeScreenData { Exercises = new Exercises { State = "0", Course = new Course[0] } });

            AbstractHScreen courses = (AbstractHScreen)gui.CurrentScreen;
            Assert.True(courses.gameObject.activeInHierarchy);
            Assert.Single(courses.GetComponentsInChildren<HWID_ExerciseParamHUnselectableButton>());
        }

        [Fact]
        public void ACourseWithoutExercisesShowsOnlyItsHeader()
        {
            IGUIService gui = StartedGuiService();
            gui.ChangeScreen(Player.Gui.Exercises, new HUDTeachingPlanScreenData { course = new Course { Name = "Course", Exercise = new Exercises.Exercise[0] } });

            AbstractHScreen exercises = (AbstractHScreen)gui.CurrentScreen;
            Assert.True(exercises.gameObject.activeInHierarchy);
            Assert.Single(exercises.GetComponentsInChildren<HWID_ExerciseParamHUnselectableButton>());
        }

        [Fact]
        public void ADashboardComponentLightsTheLampOfAValueWrittenOnTheDataBus()
        {
            AbstractHScreen screen = DashboardScreen(out HDES_BP_Lights lights, out IDataBusService bus);
            lights.FullBeamLights = Lamp(lights);
            // The key is written before the screen is shown. The later key-turn test shows that
            // turning the key on a shown screen lights every lamp at once, so here the lamp starts
            // dark.
            bus.Write(DataBusKey.IgnitionKey, 0);
            screen.InitializeScreen();
            screen.ShowScreen(null);
            Assert.Equal(0f, lights.FullBeamLights.color.a);

            // No frame is stepped, so the bus write alone must update the lamp at once.
            bus.Write(DataBusKey.FullBeamLights, true);

            Assert.Equal(1f, lights.FullBeamLights.color.a);
        }

        [Fact]
        public void AStaticScreenIsShownWithItsDataBesideTheCurrentOneUntilDestroyed()
        {
            IGUIService gui = StartedGuiService();
            gui.ChangeScreen(Player.Gui.LoginScreen);

            // The static screen is created beside the login screen, not in its place, so
            // CurrentScreen stays the login screen.
            gui.CreateStaticScreen(Player.Gui.MainMenu, new FreePracticeScreenData { FreeExercise = new FreeExercise { State = "0" } }, null);

            HDES_MainMenu menu = Object.FindObjectOfType<HDES_MainMenu>();
            Assert.True(menu.FreePracticeSelectable.gameObject.activeInHierarchy);
            Assert.False(menu.TeachingPlanSelectable.gameObject.activeSelf);
            Assert.IsType<HSCR_LoginScreen>(gui.CurrentScreen);
            gui.DestroyStaticScreen(Player.Gui.MainMenu);
            // Destroying the static screen must leave its menu inactive in the hierarchy.
            Assert.False(menu.gameObject.activeInHierarchy);
        }

        // The rules and error paths that the jobs above rest on.

        [Fact]
        public void AChangeToTheCurrentScreenShowsTheSameScreenAgain()
        {
            IGUIService gui = StartedGuiService();
            gui.ChangeScreen(Player.Gui.LoginScreen);
            AbstractHScreen login = (AbstractHScreen)gui.CurrentScreen;

            // Asking for the screen that is already current keeps the same instance and leaves it
            // active instead of building a new one.
            gui.ChangeScreen(Player.Gui.LoginScreen);

            Assert.Same(login, gui.CurrentScreen);
            Assert.True(login.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheCallbackGivenWithAScreenDecidesTheNextChange()
        {
            IGUIService gui = StartedGuiService();
            // The callback gets the name of the next screen. It returns false only for
            // LoadingExercise, so that change is refused while a change to EmptyScreen goes ahead.
            gui.ChangeScreen(Player.Gui.LoginScreen, null, next => next != Player.Gui.LoadingExercise);

            gui.ChangeScreen(Player.Gui.LoadingExercise);
            Assert.IsType<HSCR_LoginScreen>(gui.CurrentScreen);
            gui.ChangeScreen("EmptyScreen");
            Assert.IsType<HSCR_EmptyScreen>(gui.CurrentScreen);
        }

        [Fact]
        public void AStaticScreenOutlivesAChangeAndKeepsItsComponentsWhenShownAgain()
        {
            IGUIService gui = StartedGuiService();
            FreePracticeScreenData data = new FreePracticeScreenData { FreeExercise = new FreeExercise { State = "0" } };
            gui.ChangeScreen(Player.Gui.MainMenu, data);
            AbstractHScreen menu = (AbstractHScreen)gui.CurrentScreen;
            // The flag is set by hand on the current screen, which turns it into a static screen
            // for the changes that follow.
            menu.StaticScreen = true;

            gui.ChangeScreen(Player.Gui.LoginScreen);
            Assert.True(menu.gameObject.activeInHierarchy);
            gui.ChangeScreen(Player.Gui.MainMenu, data);

            Assert.Same(menu, gui.CurrentScreen);
            // Exactly one HCOM_MainMenu shows that showing the screen again did not add a second
            // component to the descriptor.
            Assert.Single(menu.GetComponentsInChildren<HCOM_MainMenu>());
            // The flag is reset and the screen changed away, so later tests on the shared context
            // do not find a static menu still present.
            menu.StaticScreen = false;
            gui.ChangeScreen(Player.Gui.LoginScreen);
        }

        [Fact]
        public void ADescriptorThatTheMapLacksGetsNoComponent()
        {
            AbstractHScreen screen = DashboardScreen(out HDES_GP_SpeedDisplay display, out IDataBusService bus);
            screen.InitializeScreen();

            screen.ShowScreen(null);

            // The screen is shown without an error, and the descriptor ends with no component
            // because the map has no entry for it.
            Assert.Null(display.GetComponent<AbstractHComponent>());
        }

        [Fact]
        public void AComponentRegisteredWithItsScreenIsShownAgainByItsId()
        {
            AbstractHScreen screen = DashboardScreen(out HDES_BP_Lights lights, out IDataBusService bus);
            lights.FullBeamLights = Lamp(lights);
            bus.Write(DataBusKey.IgnitionKey, 0);
            // The lamp's value is already on the bus before show, so the handler lights the lamp
            // when it is shown.
            bus.Write(DataBusKey.FullBeamLights, true);
            screen.InitializeScreen();
            screen.ShowScreen(null);
            HCOM_BP_LightsHandler handler = lights.GetComponent<HCOM_BP_LightsHandler>();

            screen.RegisterComponent(handler);
            // The lamp is cleared by hand, so only ShowComponent by id can bring its alpha back to
            // 1 from the bus value.
            lights.FullBeamLights.color = Color.clear;
            screen.ShowComponent(handler.ComponentID);

            Assert.Equal(1f, lights.FullBeamLights.color.a);
        }

        [Fact]
        public void AMachineryGaugeBarIsFilledByTheValuesShareOfItsRangeAboveItsMinimum()
        {
            AbstractHScreen screen = DashboardScreen(out HDES_BHP_Indicators gauges, out IDataBusService bus, out DiContainer scene);
            foreach (string needle in new[] { "FuelNeedle", "WaterTemperatureNeedle", "HydraulicOilTemperatureNeedle" })
            {
                // Reflection sets each of the three public needle fields by its name. Each needle
                // gets its own pivot and a range of 0 to 1 mapped onto 0 to -180 degrees.
                typeof(HDES_BHP_Indicators).GetField(needle).SetValue(gauges, new AbstractHComponentDescriptor.Needle { Pivot = new GameObject(needle).transform, MaxValue = 1f, MaxValueRotation = -180f });
            }
            gauges.FuelBar = new FilledBar { MinValue = 0.2f, MaxValue = 1f, MaxRotationValue = 1f, BarMask = Lamp(gauges) };
            gauges.WaterTemperatureBar = new FilledBar { MinValue = 50f, MaxValue = 100f, MaxRotationValue = 1f, BarMask = Lamp(gauges) };
            // Both temperature bars share one FilledBar object, so they also share one mask.
            gauges.HydraulicOilTemperatureBar = gauges.WaterTemperatureBar;
            bus.Write(DataBusKey.IgnitionKey, 0);
            // InstantiateComponent adds the handler to the descriptor's object and injects it from
            // the scene container, so the handler gets the bus set up above.
            BHPIndicatorsHandler handler = scene.InstantiateComponent<BHPIndicatorsHandler>(gauges.gameObject);
            handler.InitializeComponent(screen, gauges);
            handler.ShowComponent(null);

            // Fuel fill works out as (0.6 - 0.2) / (1 - 0.2) = 0.4 / 0.8 = 0.5. The assertions
            // compare to 3 decimal places.
            bus.Write(DataBusKey.FillRate, 0.6f);

            // The mask hides the empty part: a value halfway through the range leaves half the bar masked.
            Assert.Equal(0.5f, gauges.FuelBar.BarMask.fillAmount, 3);
            Assert.Equal(0.5f, gauges.WaterTemperatureBar.BarMask.fillAmount, 3);
        }

        [Fact]
        public void TheKeyTurnedOffBringsTheMachineryTemperatureNeedlesBackToTheirOwnRest()
        {
            AbstractHScreen screen = DashboardScreen(out HDES_BHP_Indicators gauges, out IDataBusService bus, out DiContainer scene);
            // The fuel gauge reads from 0.2 (reserve), the temperature gauges from 0; all sweep 0 to -180 degrees.
            gauges.FuelNeedle = new AbstractHComponentDescriptor.Needle { Pivot = new GameObject("FuelNeedle").transform, MinValue = 0.2f, MaxValue = 1f, MaxValueRotation = -180f };
            gauges.WaterTemperatureNeedle = new AbstractHComponentDescriptor.Needle { Pivot = new GameObject("WaterTemperatureNeedle").transform, MaxValue = 1f, MaxValueRotation = -180f };
            gauges.HydraulicOilTemperatureNeedle = new AbstractHComponentDescriptor.Needle { Pivot = new GameObject("HydraulicOilTemperatureNeedle").transform, MaxValue = 1f, MaxValueRotation = -180f };
            gauges.FuelBar = new FilledBar { MaxValue = 1f, MaxRotationValue = 1f, BarMask = Lamp(gauges) };
            gauges.WaterTemperatureBar = new FilledBar { MaxValue = 100f, MaxRotationValue = 1f, BarMask = Lamp(gauges) };
            gauges.HydraulicOilTemperatureBar = gauges.WaterTemperatureBar;
            BHPIndicatorsHandler handler = scene.InstantiateComponent<BHPIndicatorsHandler>(gauges.gameObject);
            handler.InitializeComponent(screen, gauges);
            handler.ShowComponent(null);

            // The key on sweeps the temperature needles up; the key off brings them back to within the 0.1 degrees where they stop.
            bus.Write(DataBusKey.IgnitionKey, 0);
            // The needles move over frames, so several seconds of frames are run.
            // localEulerAngles.z reads in the range 0 to 360, so DeltaAngle folds it back: a
            // needle at -135 degrees reads 225, DeltaAngle gives -135, and its size of 135 is
            // above 90.
            FrameLoop.RunFor(3f);
            Assert.True(Mathf.Abs(Mathf.DeltaAngle(0f, gauges.WaterTemperatureNeedle.Pivot.localEulerAngles.z)) > 90f);
            // A key value of -1 is what these tests write for key off.
            bus.Write(DataBusKey.IgnitionKey, -1);
            FrameLoop.RunFor(3f);

            Assert.InRange(Mathf.DeltaAngle(0f, gauges.WaterTemperatureNeedle.Pivot.localEulerAngles.z), -0.1f, 0.1f);
            Assert.InRange(Mathf.DeltaAngle(0f, gauges.HydraulicOilTemperatureNeedle.Pivot.localEulerAngles.z), -0.1f, 0.1f);
        }

        /// <summary>
        /// The instructor's scene with its telemetry service, on a started host network whose message service sends the
        /// simulator's telemetry.
        /// </summary>
        static DiContainer InstructorTelemetryScene(out INetworkMessageService messages)
        {
            DiContainer project = PlayerWorld.ProjectContainer();
            INetworkService net = project.Resolve<INetworkService>();
            messages = project.Resolve<INetworkMessageService>();
            // Both services are globally initialized before StartNetwork is called.
            net.GlobalInitialization();
            messages.GlobalInitialization();
            net.StartNetwork();
            DiContainer scene = project.CreateSubContainer();
            // The vehicle service is bound on the scene container before the telemetry service is
            // resolved, so any request for that interface gets this instance.
            scene.Bind<VehicleDynamics.IVehicleService>().FromInstance(new GameObject("VehicleService").AddComponent<VehicleDynamics.VehicleService>());
            // AsSingle with FromNewComponentOnNewGameObject gives one telemetry component on its
            // own object, bound to each interface it implements, ITelemetryService among them.
            scene.BindInterfacesTo<PITelemetryService>().FromNewComponentOnNewGameObject().AsSingle();
            scene.Resolve<ITelemetryService>().InitializeInScene(null);
            return scene;
        }

        [Fact]
        public void TheInstructorsAsrEngagedLampShownWithTheKeyOnStaysLitOnceTheEngineStarts()
        {
            DiContainer scene = InstructorTelemetryScene(out INetworkMessageService messages);
            System.Action<float, float> send = (ignitionKey, engineRunning) =>
            {
                TelemetryNetMessage telemetry = new TelemetryNetMessage();
                telemetry.AddData(TelemetryId.IgnitionKey.Id, ignitionKey);
                telemetry.AddData(TelemetryId.EngineRunning.Id, engineRunning);
                // ASR present and engaged.
                telemetry.AddData(TelemetryId.Asr.Id, 2f);
                messages.ServerSendMessageToAll(NetMessageType.TELEMETRY, telemetry);
            };
            // Key on with the engine off is sent before the panel exists, so the component's first
            // read already sees it.
            send(0f, 0f);
            GameObject panel = new GameObject("Panel", typeof(RectTransform));
            HDES_TP_AbsAsrOthers lamps = panel.AddComponent<HDES_TP_AbsAsrOthers>();
            lamps.ASR = Lamp(lamps);
            lamps.ASREngaged = Lamp(lamps);
            HCOM_PI_AbsAsrOthers component = scene.InstantiateComponent<HCOM_PI_AbsAsrOthers>(panel);
            // The component is initialized with no screen, which these instructor panels accept.
            component.InitializeComponent(null, lamps);
            component.ShowComponent(null);
            // Unlike the data bus tests, a frame is stepped before each check so the telemetry can
            // take effect.
            FrameLoop.Step();
            Assert.Equal(1f, lamps.ASREngaged.color.a);

            send(0f, 1f);
            FrameLoop.Step();

            Assert.Equal(1f, lamps.ASREngaged.color.a);
            // The plain ASR lamp stays dark while the engaged lamp stays lit after the engine
            // starts.
            Assert.Equal(0f, lamps.ASR.color.a);
        }

        [Fact]
        public void TheInstructorsMachineryPanelShowsTheFloatingDumpApartFromTheRotaryLight()
        {
            DiContainer scene = InstructorTelemetryScene(out INetworkMessageService messages);
            GameObject panel = new GameObject("Panel", typeof(RectTransform));
            HDES_PI_MachineryVehicleTelemetry icons = panel.AddComponent<HDES_PI_MachineryVehicleTelemetry>();
            icons.RotaryLightsImage = Lamp(icons);
            icons.FloatingDumpImage = Lamp(icons);
            // A speed slider is given as well, although only the two icons are checked.
            icons.SpeedSlider = new GameObject("Speed", typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
            HCOM_PI_MachineryVehicleTelemetry component = scene.InstantiateComponent<HCOM_PI_MachineryVehicleTelemetry>(panel);
            component.InitializeComponent(null, icons);
            System.Action<float, float> send = (rotaryLight, floatingMode) =>
            {
                TelemetryNetMessage telemetry = new TelemetryNetMessage();
                telemetry.AddData(TelemetryId.RotaryLight.Id, rotaryLight);
                telemetry.AddData(TelemetryId.FloatingMode.Id, floatingMode);
                messages.ServerSendMessageToAll(NetMessageType.TELEMETRY, telemetry);
                // Each send steps one frame, so each check sees the message that was just sent.
                FrameLoop.Step();
            };

            // The rotary light on with the dump held; then the floating dump on with the light off.
            send(1f, 0f);
            // lit reads the alpha from the CanvasRenderer, not from Image.color as the other tests
            // do. Any alpha above 0 counts as lit.
            System.Func<Image, bool> lit = icon => icon.canvasRenderer.GetColor().a > 0f;
            // Comparing tuples checks both icons in one assertion.
            Assert.Equal((true, false), (lit(icons.RotaryLightsImage), lit(icons.FloatingDumpImage)));
            send(0f, 1f);
            Assert.Equal((false, true), (lit(icons.RotaryLightsImage), lit(icons.FloatingDumpImage)));
        }

        [Fact]
        public void TurningTheKeyLightsEveryLampForTheLampTestThenShowsTheBusAndTheKeyOffDarkensThem()
        {
            AbstractHScreen screen = DashboardScreen(out HDES_BP_Lights lights, out IDataBusService bus);
            lights.FullBeamLights = Lamp(lights);
            screen.InitializeScreen();
            screen.ShowScreen(null);

            bus.Write(DataBusKey.IgnitionKey, 0);
            // Lamp test timeline: the key on lights the lamp at once. After 2.5 seconds of frames
            // the lamp falls back to the bus, where nothing lights it, so it goes dark.
            Assert.Equal(1f, lights.FullBeamLights.color.a);
            FrameLoop.RunFor(2.5f);
            Assert.Equal(0f, lights.FullBeamLights.color.a);
            // Writing BeamLights, not FullBeamLights, is what lights this lamp here.
            bus.Write(DataBusKey.BeamLights, true);
            Assert.Equal(1f, lights.FullBeamLights.color.a);
            bus.Write(DataBusKey.IgnitionKey, -1);
            // The key off darkens the lamp even though BeamLights is still true on the bus.
            Assert.Equal(0f, lights.FullBeamLights.color.a);
        }

        [Fact]
        public void AWidgetTypeThatTheHudElementsMapLacksIsRefused()
        {
            IGUIService gui = StartedGuiService();

            // The widget type's full name is the lookup key. Because the map has no entry for it,
            // CreateHUDElement throws SMKException.
            Assert.Throws<SMKException>(() => gui.CreateHUDElement(typeof(HWID_ConfigurationParameterHSelectionButton).ToString(), gui.GetUIRoot()));
        }

        [Fact]
        public void AScreenPrefabSavedInactiveLeavesNoObjectBehindOnEachBroadcast()
        {
            IGUIService gui = StartedGuiService();
            // Registers a factory under the name InactiveScreen that builds a screen whose own
            // active flag is already false.
            Resources.Register("InactiveScreen", () =>
            {
                GameObject screen = new GameObject("InactiveScreen", typeof(RectTransform), typeof(HSCR_Empty));
                screen.SetActive(false);
                return screen;
            });
            ProxyScreen proxy = new ProxyScreen(gui, new[] { "InactiveScreen" });

            proxy.ShowScreen(null);
            proxy.HideScreen();
            // A frame is stepped before the checks, so any removal that Unity defers to the end of
            // the frame is counted.
            FrameLoop.Step();

            Assert.Empty(proxy.screens);
            // FindObjectsOfType with true also searches inactive objects, so an inactive leftover
            // would be found. StartsWith also catches instantiated copies, whose names get a
            // "(Clone)" suffix.
            Assert.DoesNotContain(Object.FindObjectsOfType<HSCR_Empty>(true), screen => screen.name.StartsWith("InactiveScreen"));
        }
    }
}
