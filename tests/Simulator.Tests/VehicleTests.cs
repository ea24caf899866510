/*
 * Runs the vehicle jobs of the player's world as xUnit tests that share one started world per
 * class, held in static fields. Global starts the player program once and waits for the simulator
 * FSM to settle in its Error state. Truck then puts the FREE_PRACTICE exercise in the context,
 * moves the FSM to Occlusion Scene, and waits for the simulation scene's container and the vehicle
 * service before handing out the spawned truck. Every later test reuses that truck, so the tests
 * that change its ignition, fuel, gearbox, body rotation or children put it back in finally
 * blocks. The fixture's disposal clears it all for the next class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleFactory;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The vehicle jobs as the player's world runs them: the vehicle database among the global services, the exercise's
    /// parameters parsed into the truck's settings, the truck that the factory builds and the vehicle service spawns
    /// behind the licence check, its engine, gearbox and breakdowns, and its perception. The world is started once for the
    /// class (the exercise opens the simulator's UDP port: run this class under `flock /tmp/port7778.lock`).
    /// </summary>
    public class VehicleTests : IClassFixture<VehicleTests.World>
    {
        /// <summary>
        /// The world the tests share; destroyed after the last test of the class (its scripts close their sockets).
        /// </summary>
        public class World : IDisposable
        {
            /// <summary>
            /// xUnit calls this once, after the class's last test. Tearing down here rather than
            /// per test is what lets every test of the class share one spawned truck.
            /// </summary>
            public void Dispose()
            {
                NewWorld();
            }
        }

        /// <summary>
        /// The vehicle service of the loaded simulation scene. It is null until Truck has run, and
        /// Truck rebuilds the scene whenever it is null or not ready.
        /// </summary>
        private static IVehicleService vehicles;
        /// <summary>
        /// The installed SceneContext that Truck found. Tests resolve the parser and factory from
        /// its container, so they must call Truck before reading it.
        /// </summary>
        private static SceneContext scene;
        /// <summary>
        /// Set once Global has started the program. Together with ProjectContext.HasInstance it
        /// decides whether Global starts the program again.
        /// </summary>
        private static bool started;

        private static void NewWorld()
        {
            // The roots are destroyed before the frame loop is reset and the caches are cleared,
            // so nothing from the old world runs in the new one.
            PlayerWorld.DestroyRoots();

            FrameLoop.Reset();
            // Clearing the caches makes the next Global and Truck calls build anew instead of
            // handing out objects from a destroyed world.
            vehicles = null;
            scene = null;
            started = false;
        }

        /// <summary>
        /// The global services as the player's start readies them, up to the licence check (which refuses); started anew
        /// for the class, over what another class left.
        /// </summary>
        private static DiContainer Global()
        {
            // The program restarts when this class has not started it yet, or when another class's
            // disposal has removed the ProjectContext. A stale started flag alone therefore never
            // skips the start.
            if (!started || !ProjectContext.HasInstance)
            {
                NewWorld();
                Player.Program.Start(Player.Program.FindDataPath());
                // Reaching the Error state marks the end of the start, up to the refused licence
                // check. The test fails if RunUntil reports that the state was never reached.
                Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm() != null && PlayerWorld.SimulatorFsm().ActiveStateName == "Error", 600));
                started = true;
            }

            // The same container is returned whether it was just started or cached.
            return ProjectContext.Instance.Container;
        }

        /// <summary>
        /// Behind the licence check: the test's own calls put the free-practice exercise in the context and the flow at the
        /// state after the begin request (as StartTests does); frames until the vehicle service has spawned the truck.
        /// </summary>
        private static IUserVehicle Truck()
        {
            // A ready cached service means the truck is already spawned, so the scene is built at
            // most once per world. A service that exists but is not ready makes the whole sequence
            // run again.
            if (vehicles == null || !vehicles.IsServiceReady)
            {
                DiContainer global = Global();
                IContextService context = global.Resolve<IContextService>();
                // The exercise template comes from the global configuration's database by key. The
                // indexer throws if FREE_PRACTICE is absent.
                TellaDor.ExerciseTemplate template = global.Resolve<TellaDor.Configuration.IConfiguration>().ExerciseTemplatesDB["FREE_PRACTICE"];
                context.CurrentExerciseConfiguration = new TellaDor.ExerciseConfiguration(template);
                // The template's own parameters are validated into the context, as the begin
                // request would do, so the scene's parser reads them.
                context.ValidateParameters(template.Parameters.ToDictionary(p => p.key, p => p.value));
                // The FSM is moved straight past the licence check to the state that loads the
                // simulation scene.
                PlayerWorld.SimulatorFsm().SetState("Occlusion Scene");
                Assert.True(FrameLoop.RunUntil(() => SceneContexts().Any(), 120));
                // Single throws if the simulation scene holds more than one installed
                // SceneContext.
                scene = SceneContexts().Single();
                vehicles = scene.Container.Resolve<IVehicleService>();
                // The spawn completes over later frames, so readiness is awaited before
                // MainVehicle is read.
                Assert.True(FrameLoop.RunUntil(() => vehicles.IsServiceReady, 300));
            }

            return vehicles.MainVehicle;
        }

        private static IEnumerable<SceneContext> SceneContexts()
        {
            UnityEngine.SceneManagement.Scene simulation = UnityEngine.SceneManagement.SceneManager.GetSceneByName("SimulationScene");
            // Yields nothing while SimulationScene is not loaded. Otherwise it yields only root
            // objects whose SceneContext has installed, so Truck never resolves from a container
            // still being built.
            return simulation.isLoaded ? simulation.GetRootGameObjects().Select(g => g.GetComponent<SceneContext>()).Where(c => c != null && c.HasInstalled) : Enumerable.Empty<SceneContext>();
        }

        private static VehiclePhysics.VPVehicleController Physics(IUserVehicle truck)
        {
            // The cast throws InvalidCastException if the truck's base is not a
            // VPVehicleController.
            return (VehiclePhysics.VPVehicleController)truck.Dynamics.VehicleBase;
        }

        // ---- 13: the vehicle database

        [Fact]
        public void VehicleDatabaseFindsTheExercisesTruckByMenuKeyAndById()
        {
            IVehicleDatabaseService db = Global().Resolve<IVehicleDatabaseService>();

            Assert.True(db.IsServiceReady);
            // Lookup by menu key and by id must return the same helper object, and its motor
            // vehicle must have a piece collection.
            VehicleDatabase.UserVehicleHelper truck = db.GetByMenuKey(VehicleDatabase.MenuKey.Truck_Scania_R440);
            Assert.NotNull(truck);
            Assert.Same(truck, db.GetById(truck.Id));
            Assert.NotNull(db.PiecesCollection.GetMotorVehiclePieceCollection(truck.MotorVehicle.Id));
        }

        [Fact]
        public void VehicleDatabaseOffersOnlyTheUserVehiclesThatAMenuKeyNames()
        {
            TellaDor.Services.VehicleDatabaseService db = Global().Resolve<TellaDor.Services.VehicleDatabaseService>();
            // The raw user data behind the service is edited directly, and GlobalInitialization
            // rebuilds the service's lists from it.
            VehicleDatabase.DataModel.UserData data = db.GetComponent<VehicleDatabase.DataModel.DataModelManager>().userData;
            // Id 7 and the key PROTOTYPE name no menu key, so the service must leave this vehicle
            // out of its lookups.
            VehicleDatabase.DataModel.UserVehicle unlisted = new VehicleDatabase.DataModel.UserVehicle { id = 7, name = "Prototype", key = "PROTOTYPE", motorVehicleId = 1 };
            data.userVehicles.Add(unlisted);
            try
            {
                db.GlobalInitialization();

                Assert.Null(db.GetById(7));
                Assert.Null(db.GetByMenuKey("PROTOTYPE"));
                Assert.Null(db.GetByMenuKey(VehicleDatabase.MenuKey.Error));
                // The menu key of an id reads the whole data, listed or not.
                Assert.Equal("PROTOTYPE", db.GetMenuKeyFromId(7));
                // A listed vehicle is still found by its string key after the rebuild, so only the
                // unlisted one is dropped.
                Assert.NotNull(db.GetByMenuKey("TRUCK_R440"));
            }
            finally
            {
                // The added vehicle is removed and the lists are rebuilt, so later tests in the
                // shared world see the original data.
                data.RemoveUserVehicle(unlisted.id);
                db.GlobalInitialization();
            }
        }

        // ---- 14: vehicle creation

        [Fact]
        public void ExerciseSpawnsTheTruckItsParametersNameWithTheirTransmission()
        {
            IUserVehicle truck = Truck();

            // The parser is resolved from the scene set by Truck, so Truck must run first.
            IVehicleConfigurationParserService parser = scene.Container.Resolve<IVehicleConfigurationParserService>();
            Assert.Equal(VehicleDatabase.MenuKey.Truck_Scania_R440, parser.UserVehicle.MenuKey);
            // The spawned truck's id is the one the parser produced, which ties the spawn to the
            // parsed exercise parameters.
            Assert.Equal(parser.MotorVehicleParsedSettings.id, truck.Id);
            Assert.IsType<ConfigurableUserVehicle>(truck);
            Assert.IsType<ConfigurableMotorVehicle>(truck.Dynamics);
            Assert.True(truck.IsReady);
            Assert.NotNull(truck.PerceptionController);
            // The free practice names no transmission: automatic, with its torque converter.
            Assert.Equal(VehiclePhysics.Gearbox.Type.Automatic, Physics(truck).gearbox.type);
            Assert.Equal(VehiclePhysics.Engine.ClutchType.TorqueConverterLimited, Physics(truck).clutch.type);
            Assert.True(truck.Dynamics.GetInteriorComponent<IGearbox>().IsAutomatic());
        }

        [Fact]
        public void FactoryGivesTheSpawnedNetworkPieceEachTimeANewCopyOfAPlainPieceAndNothingForAnEmptyOne()
        {
            IUserVehicle truck = Truck();
            MotorVehicleFactory factory = scene.Container.Resolve<IVehicleFactoryService>().MotorVehicleFactory;

            Assert.True(factory.IsReady());
            // The factory hands back the already spawned truck as its root rather than building
            // another one.
            Assert.Same(truck, factory.InstantiateRoot());
            // Two calls are made to show that each call builds a separate fuel tank.
            VehicleDynamics.BaseFuelTank first = factory.InstantiateFuelTank(), second = factory.InstantiateFuelTank();
            try
            {
                Assert.NotNull(first);
                Assert.NotSame(first, second);
                // The truck has no lights piece, so the factory returns null for it.
                Assert.Null(factory.InstantiateLights());
            }
            finally
            {
                // Both tank copies are destroyed at once, so they do not stay attached to the
                // shared world.
                UnityEngine.Object.DestroyImmediate(first.gameObject);
                UnityEngine.Object.DestroyImmediate(second.gameObject);
            }
        }

        /// <summary>
        /// A parser as VehicleInstaller binds it, over a context of its own that holds the given exercise parameters.
        /// </summary>
        private static VehicleConfigurationParserService Parser(ContextService context)
        {
            // Zenject's Instantiate uses the given arguments for matching constructor parameters
            // and resolves the rest from the container. The parser therefore reads this test's
            // context instead of the global one.
            return Global().Instantiate<VehicleConfigurationParserService>(new object[] { context, new ServiceHelper() });
        }

        private static ParsedSettings Parse(Dictionary<string, string> parameters)
        {
            // A fresh ContextService keeps these parameters out of the global context that the
            // spawned truck uses.
            ContextService context = Global().Instantiate<ContextService>();
            context.ValidateParameters(parameters);
            VehicleConfigurationParserService parser = Parser(context);
            // The parameters are already validated here, so the parser becomes ready within this
            // call.
            parser.InitializeInScene(null);
            Assert.True(parser.IsServiceReady);
            return parser.MotorVehicleParsedSettings;
        }

        [Fact]
        public void ParserTurnsExerciseParametersIntoVehicleSettingsAndTakesItsDefaultsForWhatItDoesNotKnow()
        {
            // The comma in WEIGHT_CHARGE is read as a thousands separator, so "1,250.5" becomes
            // 1250.5. The values FRONT, LEFT and medium map to the load positions and viscosity
            // asserted below. ABS is given as DEACTIVATE and ASR as OFF.
            ParsedSettings settings = Parse(new Dictionary<string, string>
            {
                { "VEHICLE_TYPE", "TRUCK_R440" }, { "TRANSMISSION_TYPE", "MANUAL" }, { "CHARGE_TYPE", "DANGEROUS_LIQUID" },
                { "POSITION_CHARGE", "FRONT" }, { "LAT_POSITION_CHARGE", "LEFT" }, { "CHARGE_VISCOSITY", "medium" },
                { "WEIGHT_CHARGE", "1,250.5" }, { "ABS", "DEACTIVATE" }, { "ASR", "OFF" }, { "PARKING_SENSOR", "ACTIVATE" },
            });

            // Id 1 is the motor vehicle that TRUCK_R440 resolves to here.
            Assert.Equal(1, settings.id);
            Assert.Equal(VehiclePhysics.Gearbox.Type.Manual, settings.gearboxType);
            Assert.Equal(VehicleMeshDescriptor.Skin.Id.Dangerous, settings.skin);
            Assert.Equal(Cargo.LoadPosition.Superior, settings.longitudinalLoadPosition);
            Assert.Equal(Cargo.LoadPosition.Inferior, settings.lateralLoadPosition);
            // No vertical position is given, so it takes the parser's default.
            Assert.Equal(Cargo.LoadPosition.Inferior, settings.verticalLoadPosition);
            Assert.Equal(Cargo.ViscosityMode.Low, settings.viscosity);
            Assert.Equal(1250.5f, settings.loadPercentage);
            Assert.False(settings.abs);
            // OFF is not a value the parser knows for ASR, so ASR keeps its default of on.
            // DEACTIVATE does turn ABS off.
            Assert.True(settings.asr);
            // ESP, the speed limiter and the inclinometer are not among the parameters, so the
            // three asserts that follow show the parser's defaults.
            Assert.True(settings.esp);
            Assert.True(settings.parkingSensor);
            Assert.False(settings.speedLimiter);
            Assert.True(settings.inclinometer);

            // A transmission in another case is not known: automatic.
            Assert.Equal(VehiclePhysics.Gearbox.Type.Automatic, Parse(new Dictionary<string, string> { { "VEHICLE_TYPE", "TRUCK_R440" }, { "TRANSMISSION_TYPE", "manual" } }).gearboxType);
        }

        [Fact]
        public void ParserWaitsForTheParametersValidationAndRefusesASecondStartInTheScene()
        {
            ContextService context = Global().Instantiate<ContextService>();
            // The parser is created before any parameters are validated in its context.
            VehicleConfigurationParserService parser = Parser(context);
            bool ready = false;
            int failure = 0;
            parser.OnServiceReady += s => ready = true;
            parser.OnServiceFailed += (s, group, code, reason) => failure = code;

            // With nothing validated yet, this call only waits, and ready stays false.
            parser.InitializeInScene(null);
            Assert.False(ready);
            // The validation alone completes the pending start: ready flips during this call, and
            // the truck's settings are parsed.
            context.ValidateParameters(new Dictionary<string, string> { { "VEHICLE_TYPE", "TRUCK_R440" } });
            Assert.True(ready);
            Assert.Equal(1, parser.MotorVehicleParsedSettings.id);

            // A second start of the same parser is refused and reported through OnServiceFailed
            // with the INSTANCE_TWICE code.
            parser.InitializeInScene(null);
            Assert.Equal(TellaDor.Exceptions.ExceptionCode.INSTANCE_TWICE, failure);
        }

        // ---- 15: vehicle dynamics

        /// <summary>
        /// The project's ignition on the truck, as IgnitionControllerComponent joins it, with the key at Ignite until the starter
        /// has cranked the engine.
        /// </summary>
        private static IgnitionController Ignite(IUserVehicle truck)
        {
            IgnitionController ignition = new IgnitionController();
            // The cast assumes the truck's dynamics object is a Vehicle. The ignition controller
            // drives that object.
            ignition.SetVehicle((Vehicle)truck.Dynamics);
            ignition.SetKeyStatus(IgnitionState.Ignite);
            // Returns once the engine reports working. The test fails if RunUntil gives up first.
            Assert.True(FrameLoop.RunUntil(() => truck.Dynamics.VehicleBase.IsEngineWorking(), 60));
            return ignition;
        }

        [Fact]
        public void TruckEngineStartsOnTheIgnitionKeyAtIdleAndStopsWithTheKeyOff()
        {
            IUserVehicle truck = Truck();
            IEngine engine = truck.Dynamics.GetInteriorComponent<IEngine>();

            IgnitionController ignition = Ignite(truck);
            Assert.True(engine.IsWorking());
            Assert.False(engine.IsStalled());
            // The idle speed is compared to one decimal place, so small idle fluctuations still
            // pass.
            Assert.Equal(engine.IdleRpm, engine.Rpm(), 1);

            ignition.SetKeyStatus(IgnitionState.Off);
            // A few frames let the engine wind down before the Off state is checked.
            FrameLoop.Run(3);
            Assert.False(engine.IsWorking());
            Assert.Equal(0f, engine.Rpm());
        }

        [Fact]
        public void EngineMayStallOnlyWhenAskedOrWithoutFuelAndABlockedFlowKeepsItsFuelCut()
        {
            IUserVehicle truck = Truck();
            IEngine engine = truck.Dynamics.GetInteriorComponent<IEngine>();
            VehiclePhysics.Engine block = (VehiclePhysics.Engine)truck.Dynamics.VehicleBase.GetInternalObject(typeof(VehiclePhysics.Engine));
            IgnitionController ignition = Ignite(truck);
            try
            {
                // The truck's engine starts out unable to stall.
                Assert.False(block.settings.canStall);
                engine.CanStall = true;
                // The flag reaches the engine block only after a frame runs.
                FrameLoop.Run(1);
                Assert.True(block.settings.canStall);
                engine.CanStall = false;

                // Blocking the flow zeroes the allowed ratio at once. The SetFuelRatio(1) that
                // follows cannot lift it while the block holds.
                engine.BlockFuelFlow(true);
                engine.SetFuelRatio(1f);
                Assert.Equal(0f, block.allowedFuelRatio);
                FrameLoop.Run(3);
                // Without fuel, the engine stalls within three frames even though the test asked
                // it not to.
                Assert.True(engine.IsStalled());
                Assert.False(engine.IsWorking());

                engine.BlockFuelFlow(false);
                Assert.Equal(1f, block.allowedFuelRatio);
                engine.SetFuelRatio(1.3f);
                // A ratio above 1 is held at 1, so 1.3 is read back as 1.
                Assert.Equal(1f, block.allowedFuelRatio);
                // A stalled engine may stall: it is not working.
                Assert.True(block.settings.canStall);
            }
            finally
            {
                // The fuel flow and the ignition are restored so later tests find a
                // running-capable, key-off truck.
                engine.BlockFuelFlow(false);
                engine.SetFuelRatio(1f);
                ignition.SetKeyStatus(IgnitionState.Off);
                FrameLoop.Run(2);
            }
        }

        [Fact]
        public void BlockedIgnitionTurnsARunningEngineOffAndHoldsAKeyAtIgniteInDrive()
        {
            IUserVehicle truck = Truck();
            IgnitionController ignition = Ignite(truck);
            List<IgnitionState> heard = new List<IgnitionState>();
            ignition.OnStatusChanged += heard.Add;
            try
            {
                // Blocking forces the status to Off at once, and the running engine stops over the
                // following frames.
                ignition.SetBlocked(true);
                Assert.Equal(IgnitionState.Off, ignition.Status);
                FrameLoop.Run(3);
                Assert.False(truck.Dynamics.GetInteriorComponent<IEngine>().IsWorking());

                ignition.SetKeyStatus(IgnitionState.Off);
                // While blocked, a key moved from Off to Ignite settles at Drive instead of
                // cranking the engine.
                ignition.SetKeyStatus(IgnitionState.Ignite);
                Assert.Equal(IgnitionState.Drive, ignition.Status);
                // Listeners hear only Off and Drive, so no Ignite reaches them while the ignition
                // is blocked.
                Assert.Equal(new[] { IgnitionState.Off, IgnitionState.Drive }, heard);

                ignition.SetBlocked(false);
                // Unblocking restores the key's own Ignite position.
                Assert.Equal(IgnitionState.Ignite, ignition.Status);
            }
            finally
            {
                // The ignition is unblocked and the key turned off even when an assert fails, for
                // the tests that follow.
                ignition.SetBlocked(false);
                ignition.SetKeyStatus(IgnitionState.Off);
                FrameLoop.Run(2);
            }
        }

        [Fact]
        public void GearboxStateMachineShiftsThroughTheGateAndIgnoresMovesItHasNoWayFor()
        {
            IUserVehicle truck = Truck();
            GearboxStateMachine gate = new GearboxStateMachine();
            gate.SetVehicle((Vehicle)truck.Dynamics);

            // A fresh gate starts in gear 0.
            Assert.Equal(0, gate.GetCurrentGear());
            int[] gears = new[]
            {
                GearboxStateMachine.Event.FullDown, GearboxStateMachine.Event.FullUp, GearboxStateMachine.Event.FullUp, GearboxStateMachine.Event.MiddleDown,
                GearboxStateMachine.Event.FullDown, GearboxStateMachine.Event.MiddleDown, GearboxStateMachine.Event.FullUp, GearboxStateMachine.Event.MiddleUp,
                GearboxStateMachine.Event.FullDown, GearboxStateMachine.Event.FullDown, GearboxStateMachine.Event.MiddleUp,
            }.Select(e => { gate.NextGear(e); return gate.GetCurrentGear(); }).ToArray();
            // Traced from 0: FullDown gives 1, FullUp gives 2 then 3, and MiddleDown leaves 3.
            // FullDown gives 2, MiddleDown gives 0, FullUp gives 2, and MiddleUp leaves 2. The two
            // FullDown moves give 1 and then stay at 1, and MiddleUp gives 0. Moves with no way
            // from the current gear keep it.
            Assert.Equal(new[] { 1, 2, 3, 3, 2, 0, 2, 2, 1, 1, 0 }, gears);

            for (int i = 0; i < 8; i++)
            {
                // One FullDown and then seven FullUp moves are made from the gear the sequence
                // left.
                gate.NextGear(i == 0 ? GearboxStateMachine.Event.FullDown : GearboxStateMachine.Event.FullUp);
            }
            // The gate ends at 5 rather than climbing one gear per move.
            Assert.Equal(5, gate.GetCurrentGear());
        }

        [Fact]
        public void GearboxTakesAGearOnlyWhenNotBlockedAndNotAlreadyEngaged()
        {
            IUserVehicle truck = Truck();
            IGearbox gearbox = truck.Dynamics.GetInteriorComponent<IGearbox>();
            try
            {
                // A blocked gearbox rejects a manual gear, and the automatic mode request does not
                // take effect either.
                gearbox.SetBlocked(true);
                Assert.False(gearbox.SetManualGear(2));
                gearbox.SetAutomaticMode((int)VehiclePhysics.Gearbox.AutomaticGear.R);
                FrameLoop.Run(2);
                Assert.NotEqual(GearboxAutomaticGear.R, gearbox.GetAutomaticMode());

                gearbox.SetBlocked(false);
                // Once unblocked, the same request lands in R within two frames.
                gearbox.SetAutomaticMode((int)VehiclePhysics.Gearbox.AutomaticGear.R);
                FrameLoop.Run(2);
                Assert.Equal(GearboxAutomaticGear.R, gearbox.GetAutomaticMode());
                // Reverse reads as gear -1.
                Assert.Equal(-1, gearbox.Gear());
                // Asking for the gear already engaged returns false, while a different gear is
                // accepted.
                Assert.False(gearbox.SetManualGear(-1));
                Assert.True(gearbox.SetManualGear(2));
            }
            finally
            {
                gearbox.SetBlocked(false);
                // The gearbox is left unblocked in P, the state the parking sensor test starts
                // from.
                gearbox.SetAutomaticMode((int)VehiclePhysics.Gearbox.AutomaticGear.P);
                FrameLoop.Run(2);
            }
        }

        [Fact]
        public void ExcavatorAutoLevelingTurnsTheBucketByTheAngleTheBoomAloneRises()
        {
            // The loader control on the truck's body, as the wheel loader's is: a boom 3 m up and forward to the arm's root, an
            // arm 2 m down and 3 m forward to the bucket's pivot; auto leveling in level-cylinder mode from the start.
            IUserVehicle truck = Truck();
            GameObject rig = new GameObject("ExcavatorRig");
            rig.transform.SetParent(truck.Dynamics.VehicleBase.transform, false);
            Transform Anchor(string name, Vector3 at) { GameObject a = new GameObject(name); a.transform.SetParent(rig.transform, false); a.transform.localPosition = at; return a.transform; }
            VehiclePhysics.Specialized.ExcavatorLoaderControl control = rig.AddComponent<VehiclePhysics.Specialized.ExcavatorLoaderControl>();
            control.boomJoint = new GameObject("Boom").AddComponent<VehiclePhysics.VPVehicleJoint>();
            control.armJoint = new GameObject("Arm").AddComponent<VehiclePhysics.VPVehicleJoint>();
            control.rearBucketJoint = new GameObject("Bucket").AddComponent<VehiclePhysics.VPVehicleJoint>();
            // The boom joint's two anchors share one point at the rig's origin offset. The arm
            // root and the bucket pivot follow from the existing description of the rig.
            control.boomJoint.thisAnchor = control.boomJoint.otherAnchor = Anchor("BoomRoot", new Vector3(0f, 1f, 2f));
            control.armJoint.otherAnchor = Anchor("ArmRoot", new Vector3(0f, 4f, 5f));
            control.rearBucketJoint.otherAnchor = Anchor("BucketPivot", new Vector3(0f, 2f, 8f));
            control.enableAutoLeveling = true;
            try
            {
                // Engaged after its first step with the vehicle on (the truck's body is switched off and on as the scene loads).
                Assert.True(FrameLoop.RunUntil(() => control.autoLeveling, 60));
                // The three positions are recorded after engagement as the baseline for the moves.
                float boom = control.boomPosition, arm = control.armPosition, bucket = control.rearBucketPosition;

                // The operator moves the boom only: the bucket turns (over its 150 degrees) as far as the boom (over its 100).
                control.boomInput = 1f;
                FrameLoop.Run(30);
                Assert.True(control.boomPosition > boom + 0.05f);
                Assert.Equal(arm, control.armPosition, 3);
                // Both sides are in degrees. For example, a boom rise of 0.06 of its range is 6
                // degrees, so the bucket must move 0.04 of its range to match, within 0.1 degree.
                Assert.Equal((control.boomPosition - boom) * 100f, (control.rearBucketPosition - bucket) * 150f, 0.1f);
            }
            finally
            {
                // Unity's Destroy is deferred, so a frame is run after it. The joints are separate
                // root objects, not children of the rig, so each one is destroyed on its own.
                UnityEngine.Object.Destroy(rig);
                UnityEngine.Object.Destroy(control.boomJoint.gameObject);
                UnityEngine.Object.Destroy(control.armJoint.gameObject);
                UnityEngine.Object.Destroy(control.rearBucketJoint.gameObject);
                FrameLoop.Run(1);
            }
        }

        [Fact]
        public void BreakdownsBreakAndRepairTheTruckByIdAndTheDisabledOnesAreLeftOut()
        {
            IUserVehicle truck = Truck();
            IBreakdownController breakdowns = truck.BreakdownController;
            VehiclePhysics.VehicleBase physics = truck.Dynamics.VehicleBase;
            List<Id> broken = new List<Id>();
            breakdowns.OnBrokendown += b => broken.Add(b.Id);
            float radius = physics.GetWheelRadius(0);

            // Breaking by id raises OnBrokendown once and lists the breakdown as active.
            breakdowns.Break(Id.Puncture);
            Assert.Equal(new[] { Id.Puncture }, broken);
            Assert.Equal(new[] { Id.Puncture }, breakdowns.GetBrokendowns().Select(b => b.Id));
            // A puncture shrinks wheel 0 to three quarters of its radius, checked to four
            // decimals.
            Assert.Equal(radius * 0.75f, physics.GetWheelRadius(0), 4);

            breakdowns.Repair(Id.Puncture);
            Assert.Empty(breakdowns.GetBrokendowns());
            // Repair restores the exact radius and empties the active list.
            Assert.Equal(radius, physics.GetWheelRadius(0));

            // The truck's gearbox is automatic: it has no clutch to break.
            breakdowns.Break(Id.ClutchBroken);
            Assert.Empty(breakdowns.GetBrokendowns());
            Assert.False(truck.Dynamics.GetInteriorComponent<IGearbox>().IsBlocked);

            Assert.DoesNotContain(Id.FifthWheelBroken, breakdowns.GetAllIdVehicleBreakdowns());
            // An id outside the truck's enabled breakdowns throws rather than being ignored.
            Assert.Throws<KeyNotFoundException>(() => breakdowns.Break(Id.FifthWheelBroken));
        }

        // ---- 31: perception and the vehicle's sensors

        [Fact]
        public void TruckSensorsReadItsPitchAsAnAngleRatioAndASlopeCappedAtOneRadian()
        {
            IUserVehicle truck = Truck();
            VehicleDynamics.Sensor.ISensorController sensors = truck.Dynamics.GetInteriorComponent<VehicleDynamics.Sensor.ISensorController>();
            Transform body = truck.Dynamics.VehicleBase.transform;
            Quaternion level = body.localRotation;
            try
            {
                // Nose up by 10°: read as -10° (350° mapped below 180°), a third of the sensor's 30°, a 17.6% slope.
                body.localRotation = Quaternion.Euler(-10f, 0f, 0f);
                FrameLoop.Run(1);
                Assert.Equal(-10f, sensors.RotationRaw.x, 3);
                Assert.Equal(-1f / 3f, sensors.RotationNormalized.x, 3);
                Assert.Equal(Mathf.Tan(10f * Mathf.Deg2Rad), sensors.SlopePercentage, 3);

                // Eighty degrees is past the 30 degree range, so the normalized pitch is held at
                // 1. The slope stops at tan(1 rad) ≈ 1.557 instead of tan(80°).
                body.localRotation = Quaternion.Euler(80f, 0f, 0f);
                FrameLoop.Run(1);
                Assert.Equal(1f, sensors.RotationNormalized.x, 3);
                Assert.Equal(Mathf.Tan(1f), sensors.SlopePercentage, 3);
            }
            finally
            {
                // The body's rotation is put back so the shared truck stays level for later tests.
                body.localRotation = level;
                FrameLoop.Run(1);
            }
        }

        [Fact]
        public void ParkingSensorWatchesBehindOnlyInReverseWithTheEngineRunning()
        {
            IUserVehicle truck = Truck();
            IGearbox gearbox = truck.Dynamics.GetInteriorComponent<IGearbox>();
            Perception.IVehiclePerceptionController perception = truck.PerceptionController;
            List<bool> activations = new List<bool>();
            perception.OnParkingSensorActivated += activations.Add;
            IgnitionController ignition = Ignite(truck);
            try
            {
                // In P with the engine running, the sensor stays inactive.
                gearbox.SetAutomaticMode((int)VehiclePhysics.Gearbox.AutomaticGear.P);
                FrameLoop.Run(20);
                Assert.False(perception.IsParkingSensorActivated);

                gearbox.SetAutomaticMode((int)VehiclePhysics.Gearbox.AutomaticGear.R);
                FrameLoop.Run(20);
                Assert.True(perception.IsParkingSensorActivated);
                // Nothing stands behind the truck.
                Assert.False(perception.IsEntityInParkingSensor);
                // With nothing detected, the distance reads as positive infinity rather than zero.
                Assert.Equal(float.PositiveInfinity, perception.DistanceDetectedInParkingSensor);

                ignition.SetKeyStatus(IgnitionState.Off);
                FrameLoop.Run(20);
                Assert.False(perception.IsParkingSensorActivated);
                // Each change of state is announced once: on when the gearbox enters reverse, off
                // when the key turns off.
                Assert.Equal(new[] { true, false }, activations);
            }
            finally
            {
                ignition.SetKeyStatus(IgnitionState.Off);
                // The key is turned off and the gearbox returned to P whatever the outcome.
                gearbox.SetAutomaticMode((int)VehiclePhysics.Gearbox.AutomaticGear.P);
                FrameLoop.Run(2);
            }
        }
    }
}
