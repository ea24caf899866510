using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using TellaDor.Services.Passengers;
using UnityEngine;
using VehicleDatabase.DataModel;
using VehicleFactory;
using Zenject;
using static Player.FsmBuilder;
using PassengerPose = TellaDor.Services.Passengers.Pose;

namespace Player
{
    /// <summary>
    /// What the bus exercise's scenes and prefabs held for its passengers: the bus in the vehicle database (its passengers'
    /// places in its cargo), the passenger service's prefab (a sub-context whose bindings name its managers), the
    /// passengers' flow FSM, the passenger factory of SimulationScene with its passengers' bodies, clothes and logic, and
    /// Testland's bus stop.
    /// </summary>
    public static class Passengers
    {
        public const string BusMenuKey = "ARTICULATED_URBAN_BUS";

        /// <summary>
        /// The asset name of the bus's model, a network prefab (hexadecimal, as the network manager parses it).
        /// </summary>
        public const string ModelAsset = "7a0c3e51b9d24f6e8c1a5b7d9e2f4a62";

        /// <summary>
        /// The asset name of the bus's root, a network prefab of its own.
        /// </summary>
        public const string RootAsset = "7a0c3e51b9d24f6e8c1a5b7d9e2f4a64";

        /// <summary>
        /// The passengers' bodies that the factory loads by name (as bundle assets, found in Resources), a man's and a
        /// woman's: network prefabs (hexadecimal names, as the network manager parses them).
        /// </summary>
        private static readonly string[] Bodies = { "7a0c3e51b9d24f6e8c1a5b7d9e2f4a65", "7a0c3e51b9d24f6e8c1a5b7d9e2f4a66" };

        private static readonly List<GameObject> BodyPrefabs = new List<GameObject>();

        /// <summary>
        /// Registers the passengers' bodies (network prefabs) and the flow FSM as Resources.
        /// </summary>
        public static void Register()
        {
            BodyPrefabs.Clear();
            for (int i = 0; i < Bodies.Length; i++)
            {
                GenderType gender = i == 0 ? GenderType.Man : GenderType.Woman;
                string body = Bodies[i];
                GameObject prefab = VehicleData.Networked(Resources.BuildPrefab(() => Body(body, gender)));
                BodyPrefabs.Add(prefab);
                Resources.Register(body, () => prefab);
            }

            Resources.Register("FlowPassengerFsm", () => Resources.BuildPrefab(FlowFsm));
        }

        /// <summary>
        /// The bus: user vehicle 2 under its menu key, marked as a bus (1), with its passengers' walking graphs for each
        /// circulation direction (7, 10), its statistics filter (4) and the HUD parameters of a bus adapted for the
        /// handicapped (13); on its motor vehicle (2), the truck's pieces with the bus's root (its doors and ramp), physics,
        /// model (which holds its interior) and perception (which sees the stops ahead); the passengers' bodies are network
        /// prefabs.
        /// </summary>
        public static void Bus(UserData data, VehiclePiecesCollection pieces)
        {
            MotorVehicle motor = new MotorVehicle { id = 2, name = "City bus" };
            data.motorVehicles.Add(motor);
            UserVehicle user = new UserVehicle { id = 2, name = "City bus", key = BusMenuKey, motorVehicleId = motor.id };
            data.userVehicles.Add(user);
            VehicleDynamics.SerializedSettings settings = ScriptableObject.CreateInstance<VehicleDynamics.SerializedSettings>();
            settings.cargoSettings = Load();
            settings.asimetricDragCoefficient = VehicleData.DragCoefficients;
            VehicleData.Write(motor, 2, SceneBuilder.Serialized(settings));
            user.values.Write(new VariableDefinition { id = 1, VarType = VariableDefinition.VariableType.Int }, 1);
            VehicleData.Write(user, 7, Graphs());
            VehicleData.Write(user, 10, Graphs());
            VehicleData.Write(user, 4, StatisticsData.Filter());
            VehicleData.Write(user, 8, Instructor.WithEventsPanel(SceneBuilder.Serialized(ScriptableObject.CreateInstance<HUDVehicleData>())));
            VehicleData.Write(user, 12, SceneBuilder.Serialized(ScriptableObject.CreateInstance<TellaDor.Services.Infraction.VehicleAllowedLanes>()));
            HUDConfigurationParametersData hud = SceneBuilder.Serialized(ScriptableObject.CreateInstance<HUDConfigurationParametersData>());
            SceneBuilder.Set(hud, "_isAdaptedForHandicapped", true);
            VehicleData.Write(user, 13, hud);
            if (pieces == null)
            {
                return;
            }

            VehicleData.AddPieces(pieces, motor, user, Physics, Model);
            VehicleData.MotorVehicleRoot(pieces, RootAsset, Root);
            MotorVehiclePieceCollection bus = pieces.MotorVehicles[pieces.MotorVehicles.Count - 1];
            GameObject truckPerception = bus.perceptionPrefab.prefab;
            bus.perceptionPrefab = new VehiclePiece { instantiateFrom = VehiclePiece.InstantiateFrom.Prefab, prefab = Resources.BuildPrefab(() => Perception(truckPerception)) };
            VehicleData.NetworkPrefabs.AddRange(BodyPrefabs.Where(body => body != null));
        }

        /// <summary>
        /// The bus's root: its doors (the front one the main door, opened by the driver's button) and its ramp (the secondary
        /// doors' button held extends it, a short press retracts it).
        /// </summary>
        private static void Root(GameObject root, Component vehicle)
        {
            SceneBuilder.Set(SceneBuilder.Get(vehicle, "doors"), "doors", new[] { new VehicleDynamics.Door { position = new Vector3(-1.3f, 1f, 5f) }, new VehicleDynamics.Door { position = new Vector3(-1.3f, 1f, 0f) } });
            SceneBuilder.Object("Ramp", "VehicleDynamics.RampControl").transform.SetParent(root.transform, false);
            root.GetComponent<VehicleDynamics.Input.MotorVehicleInput>().doorsWithramp.enabled = true;
        }

        /// <summary>
        /// The bus's perception: the truck's, with the awareness of the bus stops' areas ahead (their layer).
        /// </summary>
        private static GameObject Perception(GameObject truckPerception)
        {
            GameObject perception = Object.Instantiate(truckPerception);
            GameObject awareness = SceneBuilder.Object("BusStopAwareness", "Perception.Awareness.BusStopAwareness");
            awareness.transform.SetParent(perception.transform, false);
            awareness.GetComponent<Perception.Awareness.BusStopAwareness>().layerMask = LayerMask.GetMask("P_Obstacle");
            return perception;
        }

        /// <summary>
        /// The bus's load: its passengers' weight, up to 7 t.
        /// </summary>
        private static VehicleDynamics.Cargo.Settings Load()
        {
            return new VehicleDynamics.Cargo.Settings { hasCargo = true, type = VehicleDynamics.Cargo.Type.Vehicle, payload = 7000f };
        }

        /// <summary>
        /// The passengers' walking graph of the bus for each circulation direction (one graph: the aisle).
        /// </summary>
        private static TellaDor.Services.SceneryService.PassengersGraphSetting Graphs()
        {
            PathFinding.GraphAsset asset = ScriptableObject.CreateInstance<PathFinding.GraphAsset>();
            asset.graph = Resources.BuildPrefab(() => new GameObject("Aisle")).AddComponent<Graph>();
            TellaDor.Services.SceneryService.PassengersGraphSetting setting = ScriptableObject.CreateInstance<TellaDor.Services.SceneryService.PassengersGraphSetting>();
            SceneBuilder.Set(setting, "_passengersGraphSetting", new[] { TellaDor.Services.EnvironmentService.EnvironmentParams.TCirculationDirection.RIGHT, TellaDor.Services.EnvironmentService.EnvironmentParams.TCirculationDirection.LEFT }
                .Select(d => new TellaDor.Services.SceneryService.PassengersGraphSetting.PassengersPackageSetting { CirculationDirectionType = d, passengersGraphAsset = asset }).ToList());
            return setting;
        }

        /// <summary>
        /// The bus's physics: the truck's, with its centre of mass (which its load moves) 1 m up, its body (the user vehicle's
        /// layer, which gives its size) and its ramp's collider under the front door.
        /// </summary>
        private static GameObject Physics(GameObject truckPhysics)
        {
            GameObject physics = Object.Instantiate(truckPhysics);
            physics.name = "BusPhysics";
            // The vehicle's data hold no mass: the body weighs as a 12 m city bus does empty, 12 t.
            physics.GetComponent<Rigidbody>().mass = 12000f;
            GameObject centre = new GameObject("CenterOfMass");
            centre.transform.SetParent(physics.transform, false);
            centre.transform.localPosition = Vector3.up;
            physics.GetComponent<VehiclePhysics.VPVehicleController>().centerOfMass = centre.transform;
            GameObject body = new GameObject("Body");
            body.transform.SetParent(physics.transform, false);
            body.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            body.layer = LayerMask.NameToLayer("P_UserVehicle");
            body.AddComponent<BoxCollider>().size = new Vector3(2.5f, 3f, 12f);
            SceneBuilder.Set(SceneBuilder.Get(SceneBuilder.Of(physics, "VPPIntegration"), "layerChanger"), "defaultLayer", "P_UserVehicle");
            GameObject ramp = new GameObject("Ramp");
            ramp.transform.SetParent(physics.transform, false);
            ramp.transform.localPosition = new Vector3(-1f, 0.3f, 5f);
            SceneBuilder.Set(SceneBuilder.Add(physics, "VehicleDynamics.RampCollider"), "rampCollider", ramp.AddComponent<BoxCollider>());
            return physics;
        }

        /// <summary>
        /// The bus's 3D model (a network prefab of its own): the truck's body, with the bus's interior: its load (the
        /// cargo manager of its passengers' weight, which the prop passengers follow) and its passengers'
        /// places: four seats and two standing places for those on board, a wheelchair place, and two seats of passengers
        /// that ride along with the load.
        /// </summary>
        private static GameObject Model(GameObject truckModel)
        {
            GameObject model = Object.Instantiate(truckModel);
            model.name = ModelAsset;
            VehicleData.NetworkPrefabs.Add(model);
            GameObject cargo = SceneBuilder.Object("Interior", "VehicleDynamics.CargoManager", "TellaDor.Services.Passengers.PassengersDescriptor");
            cargo.transform.SetParent(model.transform, false);
            VehicleDynamics.CargoManager load = cargo.GetComponent<VehicleDynamics.CargoManager>();
            load.createWhenVehicleReady = true;
            load.settings = Load();
            PassengersDescriptor descriptor = cargo.GetComponent<PassengersDescriptor>();
            descriptor.Reset();
            for (int i = 0; i < 6; i++)
            {
                descriptor.boardPassengers.Add(Place(cargo, new Vector3(i % 2 == 0 ? -0.6f : 0.6f, 1f, 3f - i), i < 4 ? PassengerPose.Seat : PassengerPose.Stand, PassengerType.Common));
            }

            descriptor.boardPassengers.Add(Place(cargo, new Vector3(0.6f, 1f, -3f), PassengerPose.Seat, PassengerType.Handicapped));
            descriptor.propPassengers.Add(Place(cargo, new Vector3(-0.6f, 1f, -4f), PassengerPose.Seat, PassengerType.Common));
            descriptor.propPassengers.Add(Place(cargo, new Vector3(0.6f, 1f, -4f), PassengerPose.Seat, PassengerType.Common));
            return model;
        }

        private static PlaceDescriptor Place(GameObject parent, Vector3 position, PassengerPose pose, PassengerType type)
        {
            GameObject place = new GameObject(type + " " + pose);
            place.transform.SetParent(parent.transform);
            place.transform.localPosition = position;
            PlaceDescriptor descriptor = place.AddComponent<PlaceDescriptor>();
            descriptor.pose = pose;
            descriptor.Type = type;
            return descriptor;
        }

        /// <summary>
        /// The bus passenger service's prefab: a sub-context with the service and its managers, each bound to its
        /// interfaces (the service itself, the bus's transform parent, the bus's and the stops' passengers, the stop
        /// manager, the prop passengers, the flow, the sync handler, the input, the reset and the passenger camera, which
        /// follows the bus's doors).
        /// </summary>
        public static GameObject ServicePrefab()
        {
            return Resources.BuildPrefab(() =>
            {
                GameObject service = SceneBuilder.Object("PassengersService", "Zenject.GameObjectContext");
                Component[] parts = SceneBuilder.Components<Component>(service, "TellaDor.Services.Passengers.PassengersService",
                    "TellaDor.Services.Passengers.BusTransformParent", "TellaDor.Services.Passengers.BusPassengers",
                    "TellaDor.Services.Passengers.BusStopPassengersManager", "TellaDor.Services.Passengers.Managers.BusStopManager",
                    "TellaDor.Services.Passengers.BusPropPassengersManager", "TellaDor.Services.Passengers.PassengersFlow",
                    "TellaDor.Services.Passengers.PassengersReceiverSyncHandler", "TellaDor.Services.Passengers.PassengerServiceInput",
                    "TellaDor.Services.Passengers.PassengersReset", "TellaDor.Services.Passengers.PassengerCameraManager");
                ZenjectBinding binding = service.AddComponent<ZenjectBinding>();
                binding.Components = parts;
                binding.BindType = ZenjectBinding.BindTypes.AllInterfaces;
                SceneBuilder.Set(parts.OfType<PassengersReset>().Single(), "infractionReset", new TellaDor.Services.Infraction.InfractionId[0]);
                return service;
            });
        }

        /// <summary>
        /// The passengers' flow at a stop (its FSM a child of the flow, whose methods it calls by message): waiting for the
        /// bus at a stop; in the stop until the driver opens the doors (or the bus leaves it); the flow started, the common
        /// passengers who asked to get off alighting until they all did, then those waiting at the stop boarding until they
        /// all did (a bus moving meanwhile ends it); then, while a handicapped passenger's request is left, the handicapped
        /// route: the ramp extended by the driver where the stop requires it (the bus leaving the stop first ends the flow,
        /// the request left for the next visit) and blocked, those in a wheelchair who asked alighting, then those waiting
        /// boarding, the ramp unblocked; a type with nobody to transfer (no transfer started) is passed; the flow's end;
        /// forced to the flow or back to waiting.
        /// </summary>
        private static GameObject FlowFsm()
        {
            FsmBuilder b = new FsmBuilder("FlowPassengerFsm", "FlowPassenger");
            FsmObject busStop = b.Var<FsmObject>("BusStopSelected");
            FsmBool doorsOpen = b.Var<FsmBool>("DoorsOpen");
            FsmBool rampRequired = b.Var<FsmBool>("RampRequired");
            FsmBool rampExtended = b.Var<FsmBool>("RampExtended");
            b.State("Wait Bus Stop",
                    Action("TellaDor.PlayMaker.Actions.EnterBusStop", "EnterBusStopEvent", "ENTER", "BusStopSelected", busStop))
                .State("In Bus Stop",
                    Action("TellaDor.PlayMaker.Actions.ExitBusStop", "ExitBusStopEvent", "EXIT", "BusStopSelected", busStop),
                    Action("TellaDor.PlayMaker.Actions.AreDoorsOpen", "DoorsOpen", doorsOpen, "everyFrame", true),
                    Action("HutongGames.PlayMaker.Actions.BoolTest", "boolVariable", doorsOpen, "isTrue", "DOORS OPEN", "everyFrame", true))
                .State("Unboard",
                    Action("TellaDor.PlayMaker.Actions.PassengersFlowStart", "FlowStartedEvent", "STARTED", "ResetRequestEvent", "EXIT", "passengerEvent", "StopRequest", "passengerType", "Common"),
                    Call("NotifyStartFlow"), Call("PrepareToFlow"), Call("UnboardCommon"), NoneStarted())
                .State("Flow",
                    Action("TellaDor.PlayMaker.Actions.PassengersFlowEnd", "FlowFinishedEvent", "FINISHED", "InfractionEvent", "FINISHED", "passengerEvent", "StopRequest", "passengerType", "Common"))
                .State("Board",
                    Action("TellaDor.PlayMaker.Actions.PassengersFlowStart", "FlowStartedEvent", "STARTED", "ResetRequestEvent", "EXIT", "passengerEvent", "UploadRequest", "passengerType", "Common"),
                    Call("BoardCommon"), NoneStarted())
                .State("Boarding",
                    Action("TellaDor.PlayMaker.Actions.PassengersFlowEnd", "FlowFinishedEvent", "FINISHED", "InfractionEvent", "FINISHED", "passengerEvent", "UploadRequest", "passengerType", "Common"))
                .State("Handicapped Request",
                    Action("TellaDor.PlayMaker.Actions.AnyPassengerRequest", "TransitionEvent", "REQUEST"), NoneStarted())
                .State("Ramp Required",
                    Action("TellaDor.PlayMaker.Actions.BusStopRequieresRamp", "requieresRamp", rampRequired),
                    Action("HutongGames.PlayMaker.Actions.BoolTest", "boolVariable", rampRequired, "isTrue", "RAMP"))
                .State("Extend Ramp",
                    Action("TellaDor.PlayMaker.Actions.ExitBusStop", "ExitBusStopEvent", "EXIT", "BusStopSelected", busStop),
                    Action("VehicleDynamics.FSM.GetRampValues", "isFullyExtended", rampExtended, "everyFrame", true),
                    Action("HutongGames.PlayMaker.Actions.BoolTest", "boolVariable", rampExtended, "isTrue", "RAMP EXTENDED", "everyFrame", true))
                .State("Unboard Handicapped",
                    Action("TellaDor.PlayMaker.Actions.PassengersFlowStart", "FlowStartedEvent", "STARTED", "ResetRequestEvent", "EXIT", "passengerEvent", "StopRequest", "passengerType", "Handicapped"),
                    Action("VehicleDynamics.FSM.BlockRamp", "block", true), Call("UnboardHandicapped"), NoneStarted())
                .State("Flow Handicapped",
                    Action("TellaDor.PlayMaker.Actions.PassengersFlowEnd", "FlowFinishedEvent", "FINISHED", "InfractionEvent", "FINISHED", "passengerEvent", "StopRequest", "passengerType", "Handicapped"))
                .State("Board Handicapped",
                    Action("TellaDor.PlayMaker.Actions.PassengersFlowStart", "FlowStartedEvent", "STARTED", "ResetRequestEvent", "EXIT", "passengerEvent", "UploadRequest", "passengerType", "Handicapped"),
                    Call("BoardHandicapped"), NoneStarted())
                .State("Boarding Handicapped",
                    Action("TellaDor.PlayMaker.Actions.PassengersFlowEnd", "FlowFinishedEvent", "FINISHED", "InfractionEvent", "FINISHED", "passengerEvent", "UploadRequest", "passengerType", "Handicapped"))
                .State("Unblock Ramp", Action("VehicleDynamics.FSM.BlockRamp", "block", false))
                .State("Flow End", Call("NotifyFinishFlow"))
                .On("Wait Bus Stop", "ENTER", "In Bus Stop")
                .On("In Bus Stop", "DOORS OPEN", "Unboard")
                .On("In Bus Stop", "EXIT", "Wait Bus Stop")
                .On("Unboard", "STARTED", "Flow")
                .On("Unboard", "EXIT", "Wait Bus Stop")
                .On("Unboard", "NONE", "Board")
                .On("Flow", "FINISHED", "Board")
                .On("Board", "STARTED", "Boarding")
                .On("Board", "EXIT", "Flow End")
                .On("Board", "NONE", "Handicapped Request")
                .On("Boarding", "FINISHED", "Handicapped Request")
                .On("Handicapped Request", "REQUEST", "Ramp Required")
                .On("Handicapped Request", "NONE", "Flow End")
                .On("Ramp Required", "RAMP", "Extend Ramp")
                .On("Ramp Required", "FINISHED", "Unboard Handicapped")
                .On("Extend Ramp", "RAMP EXTENDED", "Unboard Handicapped")
                .On("Extend Ramp", "EXIT", "Flow End")
                .On("Unboard Handicapped", "STARTED", "Flow Handicapped")
                .On("Unboard Handicapped", "EXIT", "Unblock Ramp")
                .On("Unboard Handicapped", "NONE", "Board Handicapped")
                .On("Flow Handicapped", "FINISHED", "Board Handicapped")
                .On("Board Handicapped", "STARTED", "Boarding Handicapped")
                .On("Board Handicapped", "EXIT", "Unblock Ramp")
                .On("Board Handicapped", "NONE", "Unblock Ramp")
                .On("Boarding Handicapped", "FINISHED", "Unblock Ramp")
                .On("Unblock Ramp", "FINISHED", "Flow End")
                .On("Flow End", "FINISHED", "Wait Bus Stop")
                .Global("FORCE FLOW", "Flow")
                .Global("FORCE START", "Wait Bus Stop");
            return b.Start("Wait Bus Stop");
        }

        /// <summary>
        /// A frame on: no transfer of the state's type started (its start leaves the state at once), so "NONE" passes it.
        /// </summary>
        private static FsmStateAction NoneStarted()
        {
            return Action("HutongGames.PlayMaker.Actions.Wait", "time", 0f, "finishEvent", "NONE");
        }

        /// <summary>
        /// PlayMaker's message to a method of the FSM's object or its parents.
        /// </summary>
        private static FsmStateAction Call(string method, string delivery = "SendMessageUpwards")
        {
            return Action("HutongGames.PlayMaker.Actions.SendMessage", "delivery", delivery, "functionName", method);
        }

        /// <summary>
        /// SimulationScene's passenger factory, bound to its interfaces by the scene context: the logic of a common and of a
        /// handicapped passenger, the bodies it loads by name and the wheelchair.
        /// </summary>
        public static void FactoryService()
        {
            GameObject factory = SceneBuilder.Object("PassengerFactoryService", "TellaDor.Services.PassengerFactoryService");
            Component service = SceneBuilder.Of(factory, "TellaDor.Services.PassengerFactoryService");
            SceneBuilder.Set(service, "commonLogic", Resources.BuildPrefab(Logic).GetComponent<Passenger>());
            SceneBuilder.Set(service, "handicappedLogic", Resources.BuildPrefab(Logic).GetComponent<Passenger>());
            SceneBuilder.Set(service, "_passengerNames", Bodies.ToList());
            SceneBuilder.Set(service, "_wheelChair", Resources.BuildPrefab(() => new GameObject("Wheelchair")));
            ZenjectBinding binding = factory.AddComponent<ZenjectBinding>();
            binding.Components = new[] { service };
            binding.BindType = ZenjectBinding.BindTypes.AllInterfaces;
        }

        /// <summary>
        /// A passenger's logic: its FSM (with the animator, walking graph and place manager it is given; to board or
        /// alight it leaves its place, takes the best free one of the other side's place manager, walks straight there
        /// and tells its passenger the transfer is done) and its collider.
        /// </summary>
        private static GameObject Logic()
        {
            FsmBuilder b = new FsmBuilder("PassengerLogic", "Passenger");
            foreach (string variable in new[] { "Animator", "GraphManager", "PlaceManager", "Place" })
            {
                b.Var<FsmObject>(variable);
            }

            FsmObject self = b.Var<FsmObject>("Passenger");
            foreach (string transfer in new[] { "Board", "Unboard" })
            {
                b.State(transfer,
                    Action("TellaDor.Services.Passengers.FSM.ReservePlace", "passenger", self, "place", b.Var<FsmObject>("Place"), "reserve", false),
                    Action("TellaDor.Services.Passengers.FSM.GetPlace", "origin", self, "placeManager", b.Var<FsmObject>("PlaceManager"), "place", b.Var<FsmObject>("Place"),
                        "pose", b.Var<FsmEnum>("Pose"), "targetPosition", b.Var<FsmVector3>("Target"), "targetRotation", b.Var<FsmQuaternion>("TargetRotation")),
                    Action("TellaDor.Services.Passengers.FSM.ReservePlace", "passenger", self, "place", b.Var<FsmObject>("Place"), "reserve", true),
                    Action("HutongGames.PlayMaker.Actions.MoveTowards", "targetPosition", b.Var<FsmVector3>("Target"), "maxSpeed", 3f, "finishDistance", 0.05f, "finishEvent", "ARRIVED"))
                    .On(transfer, "ARRIVED", "Arrived");
            }

            b.State("Idle").State("Arrived", Call("NotifyOnTransferCompleted", "SendMessage")).On("Arrived", "FINISHED", "Idle")
                .Global("BOARD", "Board").Global("UNBOARD", "Unboard");
            GameObject logic = b.Start("Idle");
            Component passenger = SceneBuilder.Add(logic, "TellaDor.Services.Passengers.Passenger");
            self.Value = passenger;
            SceneBuilder.Set(passenger, "fsm", logic.GetComponent<PlayMakerFSM>());
            Component collider = SceneBuilder.Add(logic, "TellaDor.Services.Passengers.PassengerCollider");
            SceneBuilder.Set(collider, "passengerCollider", logic.AddComponent<CharacterController>());
            SceneBuilder.Set(passenger, "passengerCollider", collider);
            return logic;
        }

        /// <summary>
        /// A passenger's body: its descriptor (its gender, its hair and shirt to choose from), its animation controller and
        /// animator, and the transform sync that the bus sends it with.
        /// </summary>
        private static GameObject Body(string name, GenderType gender)
        {
            GameObject body = SceneBuilder.Object(name, "TellaDor.Services.Passengers.PassengerDescriptor", "TellaDor.Services.Passengers.PassengerAnimationController", "TransformSync");
            body.AddComponent<Animator>();
            PassengerDescriptor descriptor = body.GetComponent<PassengerDescriptor>();
            descriptor._genderType = gender;
            descriptor._hairs = new[] { Piece(name + "Hair", TypeAssetPassenger.Piece_Hair, descriptor._genderType) };
            descriptor._shirts = new[] { Piece(name + "Shirt", TypeAssetPassenger.Piece_Shirt, descriptor._genderType) };
            return body;
        }

        private static PieceDescriptor Piece(string name, TypeAssetPassenger type, GenderType gender)
        {
            PieceDescriptor piece = Resources.BuildPrefab(() => new GameObject(name)).AddComponent<PieceDescriptor>();
            piece._pieceType = type;
            piece._genderType = gender;
            return piece;
        }

        /// <summary>
        /// Testland's bus stop beside the road's northbound lane: its area on the lane, ending at the stop (the collider the
        /// stop manager sizes to the bus, which it spans from its corner back and left), its direction, two places of passengers waiting to board and six of those who got off,
        /// and a wheelchair place of each; its kerb requires the bus's ramp.
        /// </summary>
        public static void BusStop()
        {
            GameObject stop = SceneBuilder.Object("BusStop", "TellaDor.Services.Passengers.BusStopPassengersDescriptor");
            stop.transform.position = new Vector3(7f, 0f, 100f);
            BusStopPassengersDescriptor descriptor = stop.GetComponent<BusStopPassengersDescriptor>();
            descriptor.Reset();
            GameObject area = new GameObject("Area");
            area.transform.SetParent(stop.transform, false);
            area.transform.localPosition = new Vector3(-5.3f, 0f, 0f);
            descriptor.busStopCollider = area.transform;
            GameObject direction = new GameObject("Direction");
            direction.transform.SetParent(stop.transform, false);
            descriptor.Direction = direction.transform;
            for (int i = 0; i < 6; i++)
            {
                if (i < 2)
                {
                    descriptor.boardPassengers.Add(Place(stop, new Vector3(-1f, 0f, i), PassengerPose.Stand, PassengerType.Common));
                }

                descriptor.unboardPassengers.Add(Place(stop, new Vector3(-2f, 0f, i), PassengerPose.Stand, PassengerType.Common));
            }

            descriptor.boardPassengers.Add(Place(stop, new Vector3(-1f, 0f, 3f), PassengerPose.Seat, PassengerType.Handicapped));
            descriptor.unboardPassengers.Add(Place(stop, new Vector3(-2f, 0f, 6f), PassengerPose.Seat, PassengerType.Handicapped));
            descriptor.RampRequired = true;
        }
    }
}
