using System;
using System.Collections.Generic;
using System.IO;
using FENVENIA.FileManager;
using FENVENIA.PerformanceDebugger.FileManagers;
using Rewired;
using TellaDor.Services;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.SimulatorModes;
using UnityEngine;
using Xunit;
using Zenject;
using static Simulator.Tests.PlayerWorld;

namespace Simulator.Tests
{
    /// <summary>
    /// The input chain that GlobalInputInstaller builds (its filters over Rewired), the file helpers and the signal,
    /// geometry and encoding utilities that the vehicle, replay and network jobs use.
    /// </summary>
    public class InputAndUtilityTests : IDisposable
    {
        /// <summary>
        /// Set only by the LOD file test; Dispose deletes the folder with everything written under
        /// it.
        /// </summary>
        private string tempRoot;

        public void Dispose()
        {
            // Dispose also restores Application.dataPath, because the LOD file test points it at a
            // temporary folder.
            DestroyProjectContext();
            Application.dataPath = Player.Program.FindDataPath();
            if (tempRoot != null && Directory.Exists(tempRoot))
            {
                Directory.Delete(tempRoot, true);
            }
        }

        /// <summary>
        /// The station's controls that the Rewired stand-in lacks: buttons and axes that a test sets, and the presses it
        /// sends to the subscribers.
        /// </summary>
        private sealed class Controls : IInputService
        {
            /// <summary>
            /// Buttons is the held state, Released the raw release, Down the presses of the current
            /// frame only, and Axes the raw axis values; an id missing from a map reads as false or
            /// 0.
            /// </summary>
            public readonly Dictionary<int, bool> Buttons = new Dictionary<int, bool>();
            public readonly Dictionary<int, bool> Released = new Dictionary<int, bool>();
            public readonly HashSet<int> Down = new HashSet<int>();
            public readonly Dictionary<int, float> Axes = new Dictionary<int, float>();
            private readonly Dictionary<int, Action<InputEventData>> pressed = new Dictionary<int, Action<InputEventData>>();

            public void Press(int actionId)
            {
                // A press reaches only the callbacks subscribed for that action; with none,
                // nothing happens.
                if (pressed.TryGetValue(actionId, out Action<InputEventData> callbacks))
                {
                    callbacks(new InputEventData(new InputActionEventData { actionId = actionId, eventType = InputActionEventType.ButtonJustPressed }));
                }
            }

            public string ServiceName => "Controls";
            public bool IsServiceReady { get; private set; }
            public event ServiceReady OnServiceReady;
            public event ServiceInitializationFailed OnServiceFailed { add { } remove { } }
            public void GlobalInitialization() { IsServiceReady = true; OnServiceReady?.Invoke(this); }
            public void Initialize() { }
            public int[] GetActionAxis() => new int[0];
            public int[] GetActionButtons() => new int[0];
            public bool GetAnyButton() => false;
            public bool GetButton(int id) => Buttons.TryGetValue(id, out bool down) && down;
            public bool GetButtonUp(int id) => Released.TryGetValue(id, out bool up) && up;
            public bool GetButtonDown(int id) => Down.Contains(id);
            public double GetButtonTimePressed(int id) => 0;
            public bool GetButtonTimedPressUp(int id, float time, float maxTime) => false;
            public bool GetButtonTimedPressDown(int id, float pressedTime) => false;
            public bool GetButtonTimedPress(int id, float pressedTime) => false;
            public float GetAxis(int id) => Axes.TryGetValue(id, out float value) ? value : 0f;
            public void SubscribeAxis(Action<InputEventData> callback, int action) { }
            /// <summary>
            /// Delegates combine, so every subscriber of an action hears each press in subscription
            /// order. The unsubscribe methods do nothing, so a subscription lasts as long as the
            /// controls.
            /// </summary>
            public void SubscribeButtonPressed(Action<InputEventData> callback, int action) { pressed.TryGetValue(action, out Action<InputEventData> c); pressed[action] = c + callback; }
            public void SubscribeButtonReleased(Action<InputEventData> callback, int action) { }
            public void UnsubscribeAxis(Action<InputEventData> callback, int action) { }
            public void UnsubscribeButtonPressed(Action<InputEventData> callback, int action) { }
            public void UnsubscribeButtonReleased(Action<InputEventData> callback, int action) { }
            public int GetActionId(string actionName) => -1;
        }

        /// <summary>
        /// The input that GlobalInputInstaller installs for a simulator started while another instance holds the
        /// hardware (the filter chain over Rewired), or for the installation mode given (the instructor's PI filter), in a
        /// context under the project one (its kernel initializes and ticks the filters with the frame loop).
        /// </summary>
        private IInputService FilteredInput(Mode mode = Mode.Simulation)
        {
            DiContainer project = ProjectContainer();
            GameObject inputContext = new GameObject("InputContext");
            GameObjectContext context = inputContext.AddComponent<GameObjectContext>();
            GlobalInputInstaller installer = inputContext.AddComponent<GlobalInputInstaller>();
            Player.SceneBuilder.Set(installer, "inputSystem", Player.SceneBuilder.Prefab("InputSystem", "RewiredInputSystem", "InputMapSystem"));
            context.Installers.Add(installer);
            // Both flags are static and are read while the context is constructed. The finally
            // block resets them even if Construct throws, so later contexts see the defaults.
            JALTALORMonoInstaller.Configuration.IsOtherSimulatorInstanceRunning = true;
            JALTALORMonoInstaller.SimMode.InstallationMode = mode;
            try
            {
                context.Construct(project);
            }
            finally
            {
                JALTALORMonoInstaller.Configuration.IsOtherSimulatorInstanceRunning = false;
                JALTALORMonoInstaller.SimMode.InstallationMode = Mode.Simulation;
            }
            return context.Container.Resolve<IInputService>();
        }

        /// <summary>
        /// The filter chain with the station's controls in place of the Rewired player under its last filter; the chain
        /// then starts as the orchestrator starts it.
        /// </summary>
        private IInputService ChainOver(Controls controls)
        {
            IInputService input = FilteredInput();
            // The outer three decorators are the invert, flank and dial filters, as the first test
            // asserts. The swap must come before GlobalInitialization so that the chain starts
            // over the controls and not over Rewired.
            AxisFlankFilter last = (AxisFlankFilter)((InputServiceDecorator)((InputServiceDecorator)((InputServiceDecorator)input).decoratedService).decoratedService).decoratedService;
            last.decoratedService = controls;
            input.GlobalInitialization();
            return input;
        }

        [Fact]
        public void StationInputReadsRewiredAndASecondInstanceReadsThroughTheFilterChain()
        {
            IInputService station = ProjectContainer().Resolve<IInputService>();
            station.GlobalInitialization();
            bool stationReady = station.IsServiceReady;
            IInputService input = FilteredInput();
            List<IService> ready = new List<IService>();
            input.OnServiceReady += ready.Add;

            input.GlobalInitialization();
            // One frame lets the context's kernel tick the filters.
            FrameLoop.Step();

            Assert.IsType<RewiredInputSystem>(station);
            Assert.True(stationReady);
            InvertFilter invert = Assert.IsType<InvertFilter>(input);
            FlankFilter flank = Assert.IsType<FlankFilter>(invert.decoratedService);
            DialFilter dial = Assert.IsType<DialFilter>(flank.decoratedService);
            AxisFlankFilter axisFlank = Assert.IsType<AxisFlankFilter>(dial.decoratedService);
            Assert.IsType<RewiredInputSystem>(axisFlank.decoratedService);
            // The ready event fires exactly once, with the outermost filter as the sender.
            Assert.Equal(new IService[] { input }, ready);
            Assert.True(input.IsServiceReady);
        }

        [Fact]
        public void AListedButtonTogglesOnEachPressAndItsReleaseIsTheSecondPress()
        {
            Controls controls = new Controls();
            IInputService input = ChainOver(controls);
            List<string> heard = new List<string>();
            input.SubscribeButtonPressed(e => heard.Add("on"), RewiredActions.Vehicle_Key1);
            input.SubscribeButtonReleased(e => heard.Add("off"), RewiredActions.Vehicle_Key1);
            // The raw release of Key1 stays true throughout. While the toggle is on, the chain
            // must hide it.
            controls.Released[RewiredActions.Vehicle_Key1] = true;
            // Menu_Menu_Up is not a toggled button, so its held state passes straight through.
            controls.Buttons[RewiredActions.Menu_Menu_Up] = true;

            controls.Press(RewiredActions.Vehicle_Key1);
            bool onWhileUp = input.GetButton(RewiredActions.Vehicle_Key1);
            bool upHiddenWhileOn = !input.GetButtonUp(RewiredActions.Vehicle_Key1);
            // A toggled button reads 1 on its axis while it is on.
            float axisWhileOn = input.GetAxis(RewiredActions.Vehicle_Key1);
            // The second press turns the toggle off and is what subscribers hear as the release
            // ("off").
            controls.Press(RewiredActions.Vehicle_Key1);
            // The belt starts on and the invert filter reads it reversed: a press shows it fastened.
            bool beltBefore = input.GetButton(RewiredActions.Vehicle_Belt);
            controls.Press(RewiredActions.Vehicle_Belt);

            Assert.True(onWhileUp && upHiddenWhileOn);
            Assert.Equal(1f, axisWhileOn);
            Assert.Equal(new[] { "on", "off" }, heard);
            Assert.False(input.GetButton(RewiredActions.Vehicle_Key1));
            Assert.True(input.GetButtonUp(RewiredActions.Vehicle_Key1));
            Assert.False(beltBefore);
            Assert.True(input.GetButton(RewiredActions.Vehicle_Belt));
            Assert.True(input.GetButton(RewiredActions.Menu_Menu_Up));
        }

        [Fact]
        public void InstructorInputTogglesOnPressesStepsTheLightsAndPullingTheHandbrakeLeverSetsItOncePerPull()
        {
            Controls controls = new Controls();
            PIFilter input = Assert.IsType<PIFilter>(FilteredInput(Mode.Instructor));
            input.decoratedService = controls;
            input.GlobalInitialization();
            List<bool> handbrake = new List<bool>();
            void Frame(float lever, params int[] down)
            {
                // Down is replaced each frame, so a listed press lasts one frame, while the lever
                // value stays until the next call.
                controls.Axes[RewiredActions.Vehicle_Handbrake] = lever;
                controls.Down.Clear();
                controls.Down.UnionWith(down);
                FrameLoop.Step();
                handbrake.Add(input.GetButton(RewiredActions.Vehicle_Handbrake));
            }

            // Raising the lever from 0 to 1 sets the handbrake. Holding the lever does not set it
            // again, and a handbrake press toggles it off. The recorded sequence is: pulled
            // (true), press (false), held (false), lowered (false), pulled again (true), and three
            // lights frames (true).
            Frame(1f);
            Frame(1f, RewiredActions.Vehicle_Handbrake);
            Frame(1f);
            Frame(0f);
            Frame(1f);
            // Two steps forward and one back leave the lights one step on: sidelights on, dipped
            // beams off.
            Frame(1f, RewiredActions.Lights_NextLight);
            Frame(1f, RewiredActions.Lights_NextLight);
            Frame(1f, RewiredActions.Lights_PreviousLight);
            // Key1 is held raw after the last frame, yet the instructor filter reports it off. A
            // held button does not pass through this filter.
            controls.Buttons[RewiredActions.Vehicle_Key1] = true;

            Assert.Equal(new[] { true, false, false, false, true, true, true, true }, handbrake);
            Assert.True(input.GetButton(RewiredActions.Lights_Sidelight));
            Assert.False(input.GetButton(RewiredActions.Lights_Dipped_Beam_Headlights));
            Assert.False(input.GetButton(RewiredActions.Vehicle_Key1));
            // With no press at all, the belt reads fastened under the instructor filter.
            Assert.True(input.GetButton(RewiredActions.Vehicle_Belt));
        }

        [Fact]
        public void RpmHandlerStepsUpOnlyWhenItsLeverRisesAndHandAcceleratorDialsWithinItsRange()
        {
            Controls controls = new Controls();
            IInputService input = ChainOver(controls);
            List<float> levels = new List<float>();
            // The recorded levels fit adding a tenth of the lever on each frame where it rises.
            // 0.2 gives 0.02, 0.5 adds 0.05 to reach 0.07, 0.4 is lower and keeps 0.07, and 0.9
            // adds 0.09 to reach 0.16.
            foreach (float lever in new[] { 0.2f, 0.5f, 0.4f, 0.9f })
            {
                controls.Axes[RewiredActions.Machinery_RpmHandler] = lever;
                FrameLoop.Step();
                levels.Add(input.GetAxis(RewiredActions.Machinery_RpmHandler));
            }
            controls.Axes[RewiredActions.Machinery_HandAccelerator] = 30f;
            FrameLoop.Step();
            float dialed = input.GetAxis(RewiredActions.Machinery_HandAccelerator);
            // This read follows the previous one with no frame step, yet it reads 1. The value
            // changes per read, and it stays within 0 to 1.
            float full = input.GetAxis(RewiredActions.Machinery_HandAccelerator);
            controls.Axes[RewiredActions.Machinery_HandAccelerator] = -120f;
            // A large negative input still only closes the accelerator to 0.
            float closed = input.GetAxis(RewiredActions.Machinery_HandAccelerator);

            Assert.Equal(new[] { 0.02f, 0.07f, 0.07f, 0.16f }, levels, new FloatComparer(1e-5f));
            Assert.Equal(30f * Time.deltaTime, dialed, 4);
            Assert.Equal(1f, full);
            Assert.Equal(0f, closed);
        }

        [Fact]
        public void LodFileReadsBackTheGroupsItWroteOneFolderAboveTheDataAndTempFilesOverwrite()
        {
            // A unique folder per run, so parallel or earlier runs leave nothing behind to read.
            tempRoot = Path.Combine(Path.GetTempPath(), "utility-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(tempRoot, "data"));
            Application.dataPath = Path.Combine(tempRoot, "data");
            LODGroup trees = new GameObject("Trees").AddComponent<LODGroup>();
            trees.SetLODs(new[] { new LOD(0.6f, null), new LOD(0.1f, null) });
            // The second group reuses the name "Trees". The read-back holds the name once, with
            // the first group's levels, 0.6 and 0.1.
            LODGroup again = new GameObject("Trees").AddComponent<LODGroup>();
            again.SetLODs(new[] { new LOD(0.9f, null) });
            LODGroup rocks = new GameObject("Rocks").AddComponent<LODGroup>();
            rocks.SetLODs(new[] { new LOD(0.3f, null) });
            // The Temp/Cameras folders are never created here; the later File.ReadAllLines shows
            // that WriteFile makes them.
            string csv = Path.Combine(tempRoot, "Temp", "Cameras", "rearviews.csv").Replace('\\', '/');

            LODGroupFileManager.Write("scenery", new[] { trees, again, rocks });
            List<LODGroupFileManager.LODGroupInfo> read = LODGroupFileManager.Read(FileUtils.Path("scenery", "pdlg"));
            WriteTempFileUtils.WriteFile(csv, new List<string> { "a", "b" });
            // The second write replaces the file; it does not append to it.
            WriteTempFileUtils.WriteFile(csv, new List<string> { "c" });

            Assert.True(File.Exists(Path.Combine(tempRoot, "scenery.pdlg")));
            Assert.Equal(new[] { "Trees", "Rocks" }, read.ConvertAll(g => g.name));
            Assert.Equal(new[] { 0.6f, 0.1f }, read[0].lodsLevels.ConvertAll(l => l.screenRelativeTransitionHeight));
            // A missing file reads as null, not as an empty list.
            Assert.Null(LODGroupFileManager.Read(FileUtils.Path("missing", "pdlg")));
            Assert.Equal(new[] { "c" }, File.ReadAllLines(csv));
        }

        [Fact]
        public void SignalFiltersSmoothFollowTheTrendAverageIntegrateAndDropTheDeadband()
        {
            // Worked numbers with both factors at 0.5 and a zero start. First sample: level 0.5·10
            // + 0.5·0 = 5 and trend 0.5·5 = 2.5. Second sample: 0.5·10 + 0.5·(5 + 2.5) = 8.75.
            Vector3Smoothing smoothing = new Vector3Smoothing { smoothingFactor = 0.5f, trendSmoothingFactor = 0.5f };
            smoothing.Init();
            ExponentialSmoothing passThrough = new ExponentialSmoothing(2f);
            TinyMean mean = new TinyMean();
            TrapezoidalQuadrature area = new TrapezoidalQuadrature();

            Vector3 first = smoothing.Smooth(new Vector3(10f, 0f, -10f));
            Vector3 second = smoothing.Smooth(new Vector3(10f, 0f, -10f));
            // (2 + 4 + 9) / 3 = 5.
            foreach (float value in new[] { 2f, 4f, 9f })
            {
                mean.Add(value);
            }
            // The first sample only sets the previous value. Then (2 + 4) / 2 · 0.5 = 1.5 and (4 +
            // 0) / 2 · 1 = 2, so the last delta is 2 and the sum is 3.5.
            area.Update(2f, 0.5f);
            area.Update(4f, 0.5f);
            area.Update(0f, 1f);

            Assert.Equal(new Vector3(5f, 0f, -5f), first);
            Assert.Equal(new Vector3(8.75f, 0f, -8.75f), second);
            Assert.Equal(7f, passThrough.Smooth(7f));
            Assert.Equal(5f, mean.Mean, 5);
            Assert.Equal(3, mean.Count);
            Assert.Equal(2f, area.DeltaArea, 5);
            Assert.Equal(3.5f, area.SumArea, 5);
            // A component exactly at the 0.1 deadband drops to 0, and the others are kept
            // unshifted.
            Assert.Equal(new Vector3(0f, 0.2f, -0.3f), DeadbandFilter.Filter(new Vector3(0.1f, 0.2f, -0.3f), 0.1f));
        }

        [Fact]
        public void GeometrySolvesTheArmTriangleAndTheShadowHullAreaAndCentroid()
        {
            TriangleSolver above = new TriangleSolver(1);
            TriangleSolver below = new TriangleSolver(-1);
            List<Vector2> hull = new List<Vector2>();
            Vector2[] points = { new Vector2(0f, 0f), new Vector2(2f, 0f), new Vector2(1f, 1f), new Vector2(2f, 2f), new Vector2(0f, 2f) };

            // The points are 5 apart and the sides are 3 and 4, a right triangle. C at (0, ±2.4,
            // 1.8) is 3 from the origin and 4 from (0,0,5), and the sign given to the solver picks
            // the side along the up vector.
            above.Update(Vector3.zero, 3f, new Vector3(0f, 0f, 5f), 4f, Vector3.up);
            below.Update(Vector3.zero, 3f, new Vector3(0f, 0f, 5f), 4f, Vector3.up);
            // The hull drops the inner point (1,1), leaving a 2 by 2 square: area 4 and centroid
            // (1,1). The area call relies on the hull's point order.
            PolygonUtils.ConvexHull(points, hull);

            Assert.Equal(Mathf.PI / 2f, above.Gamma, 4);
            Assert.Equal(Mathf.Acos(0.6f), above.Alpha, 4);
            Assert.True(Vector3.Distance(new Vector3(0f, 2.4f, 1.8f), above.PointC) < 1e-4f, above.PointC.ToString());
            Assert.True(Vector3.Distance(new Vector3(0f, -2.4f, 1.8f), below.PointC) < 1e-4f, below.PointC.ToString());
            Assert.Equal(4, hull.Count);
            Assert.DoesNotContain(new Vector2(1f, 1f), hull);
            Assert.Equal(4f, PolygonUtils.AreaOfSortedPolygon(hull), 4);
            Assert.Equal(new Vector2(1f, 1f), PolygonUtils.CalculateCentroid(hull));
        }

        [Fact]
        public void ParticleTransformsSentAsDeltasAndCorrectorsAreRebuiltByTheReceiver()
        {
            FrameLoop.Reset();
            // Both ends are built with the same parameters, so that the receiver can undo what the
            // sender encodes.
            TransformDataCompressor sender = new TransformDataCompressor(5f, 4, 2f, 2f, false);
            TransformDataCompressor receiver = new TransformDataCompressor(5f, 4, 2f, 2f, false);
            Quaternion turned = Quaternion.Euler(0f, 90f, 0f);
            TransformDataCompressor.RawTransformData[] particles = new TransformDataCompressor.RawTransformData[4];
            for (short i = 0; i < 4; i++)
            {
                particles[i] = new TransformDataCompressor.RawTransformData { Id = i, position = new Vector3(0.01f * i, 0f, 0f), rotation = turned, scale = 1f };
            }

            for (int frame = 0; frame < 3; frame++)
            {
                for (int i = 0; i < 4; i++)
                {
                    // Each frame moves every particle 0.02 up and 0.01·i along z, so particle 3
                    // ends 0.09 along z after three frames.
                    particles[i].position += new Vector3(0f, 0.02f, 0.01f * i);
                }
                FrameLoop.Step();
                sender.GetCompressedData(particles, out TransformDataCompressor.CompressedTransformsData[] compressed,
                    out TransformDataCompressor.PositionTransformDataCorrector[] correctors, out float timeStamp);
                receiver.ProcessTransformsData(compressed, correctors, timeStamp);
            }

            for (int i = 0; i < 4; i++)
            {
                TransformDataCompressor.ProcessedTransformData rebuilt = receiver.GetProcessedData[i];
                // Rebuilt positions must land within 2 mm of the sender's positions.
                Assert.True(Vector3.Distance(particles[i].position, rebuilt.newPosition) < 0.002f, i + ": " + rebuilt.newPosition);
                Assert.True(Quaternion.Angle(turned, rebuilt.newRotation) < 1f);
                Assert.Equal(1f, rebuilt.newScale, 1);
            }
            MemoryStream stream = new MemoryStream();
            new ReplayColorData(new Color(0.1f, 0.2f, 0.3f, 0.4f)).Write(new BinaryWriter(stream));
            stream.Position = 0;
            ReplayColorData color = new ReplayColorData();
            color.Read(new BinaryReader(stream));
            Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.4f), color.Value);
        }

        private sealed class FloatComparer : IEqualityComparer<float>
        {
            private readonly float tolerance;
            public FloatComparer(float tolerance) { this.tolerance = tolerance; }
            public bool Equals(float x, float y) => Math.Abs(x - y) <= tolerance;
            /// <summary>
            /// A constant hash keeps the tolerant Equals consistent, since values that compare
            /// equal must hash alike.
            /// </summary>
            public int GetHashCode(float value) => 0;
        }
    }
}
