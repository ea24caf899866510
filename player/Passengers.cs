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
        /// The passengers' bodies that the factory loads by name (as bundle assets, found in Resources).
        /// </summary>
        private static readonly string[] Bodies = { "PassengerMale", "PassengerFemale" };

        /// <summary>
        /// Registers the passengers' bodies and the flow FSM as Resources.
        /// </summary>
        public static void Register()
        {
            foreach (string body in Bodies)
            {
                Resources.Register(body, () => Resources.BuildPrefab(() => Body(body)));
            }

            Resources.Register("FlowPassengerFsm", () => Resources.BuildPrefab(FlowFsm));
        }

        /// <summary>
        /// The bus: user vehicle 2 under its menu key, marked as a bus (1), with its passengers' walking graphs for each
        /// circulation direction (7, 10) and the HUD parameters of a bus adapted for the handicapped (13); on its motor
        /// vehicle (2), the truck's pieces with the bus's physics and model (which holds its interior).
        /// </summary>
        public static void Bus(UserData data, VehiclePiecesCollection pieces)
        {
            MotorVehicle motor = new MotorVehicle { id = 2, name = "City bus" };
            data.motorVehicles.Add(motor);
            UserVehicle user = new UserVehicle { id = 2, name = "City bus", key = BusMenuKey, motorVehicleId = motor.id };
            data.userVehicles.Add(user);
            VehicleDynamics.SerializedSettings settings = ScriptableObject.CreateInstance<VehicleDynamics.SerializedSettings>();
            settings.cargoSettings = Load();
            VehicleData.Write(motor, 2, SceneBuilder.Serialized(settings));
            user.values.Write(new VariableDefinition { id = 1, VarType = VariableDefinition.VariableType.Int }, 1);
            VehicleData.Write(user, 7, Graphs());
            VehicleData.Write(user, 10, Graphs());
            VehicleData.Write(user, 8, SceneBuilder.Serialized(ScriptableObject.CreateInstance<HUDVehicleData>()));
            VehicleData.Write(user, 12, SceneBuilder.Serialized(ScriptableObject.CreateInstance<TellaDor.Services.Infraction.VehicleAllowedLanes>()));
            HUDConfigurationParametersData hud = SceneBuilder.Serialized(ScriptableObject.CreateInstance<HUDConfigurationParametersData>());
            SceneBuilder.Set(hud, "_isAdaptedForHandicapped", true);
            VehicleData.Write(user, 13, hud);
            if (pieces == null)
            {
                return;
            }

            VehicleData.AddPieces(pieces, motor, user, Physics, Model);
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
        /// The bus's physics: the truck's, with its centre of mass (which its load moves) 1 m up.
        /// </summary>
        private static GameObject Physics(GameObject truckPhysics)
        {
            GameObject physics = Object.Instantiate(truckPhysics);
            physics.name = "BusPhysics";
            GameObject centre = new GameObject("CenterOfMass");
            centre.transform.SetParent(physics.transform, false);
            centre.transform.localPosition = Vector3.up;
            physics.GetComponent<VehiclePhysics.VPVehicleController>().centerOfMass = centre.transform;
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
        /// manager, the prop passengers, the flow, the sync handler, the input and the reset; not the passenger camera,
        /// which follows doors that the bus's dynamics do not hold).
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
                    "TellaDor.Services.Passengers.PassengersReset");
                ZenjectBinding binding = service.AddComponent<ZenjectBinding>();
                binding.Components = parts;
                binding.BindType = ZenjectBinding.BindTypes.AllInterfaces;
                SceneBuilder.Set(parts.OfType<PassengersReset>().Single(), "infractionReset", new TellaDor.Services.Infraction.InfractionId[0]);
                return service;
            });
        }

        /// <summary>
        /// The passengers' flow at a stop: waiting for the bus at a stop, the flow started there (or the bus leaving
        /// it), the flow's end; forced to the flow or back to waiting.
        /// </summary>
        private static GameObject FlowFsm()
        {
            FsmBuilder b = new FsmBuilder("FlowPassengerFsm", "FlowPassenger");
            FsmObject busStop = b.Var<FsmObject>("BusStopSelected");
            b.State("Wait Bus Stop",
                    Action("TellaDor.PlayMaker.Actions.EnterBusStop", "EnterBusStopEvent", "ENTER", "BusStopSelected", busStop))
                .State("In Bus Stop",
                    Action("TellaDor.PlayMaker.Actions.PassengersFlowStart", "FlowStartedEvent", "STARTED", "ResetRequestEvent", "EXIT"),
                    Action("TellaDor.PlayMaker.Actions.ExitBusStop", "ExitBusStopEvent", "EXIT", "BusStopSelected", busStop))
                .State("Flow",
                    Action("TellaDor.PlayMaker.Actions.PassengersFlowEnd", "FlowFinishedEvent", "FINISHED", "InfractionEvent", "FINISHED"))
                .On("Wait Bus Stop", "ENTER", "In Bus Stop")
                .On("In Bus Stop", "STARTED", "Flow")
                .On("In Bus Stop", "EXIT", "Wait Bus Stop")
                .On("Flow", "FINISHED", "Wait Bus Stop")
                .Global("FORCE FLOW", "Flow")
                .Global("FORCE START", "Wait Bus Stop");
            return b.Start("Wait Bus Stop");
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
        /// A passenger's logic: its FSM (with the animator, walking graph and place manager it is given) and its collider.
        /// </summary>
        private static GameObject Logic()
        {
            FsmBuilder b = new FsmBuilder("PassengerLogic", "Passenger");
            foreach (string variable in new[] { "Animator", "GraphManager", "PlaceManager" })
            {
                b.Var<FsmObject>(variable);
            }

            b.State("Idle").State("Board").State("Unboard").Global("BOARD", "Board").Global("UNBOARD", "Unboard");
            GameObject logic = b.Start("Idle");
            Component passenger = SceneBuilder.Add(logic, "TellaDor.Services.Passengers.Passenger");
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
        private static GameObject Body(string name)
        {
            GameObject body = SceneBuilder.Object(name, "TellaDor.Services.Passengers.PassengerDescriptor", "TellaDor.Services.Passengers.PassengerAnimationController", "TransformSync");
            body.AddComponent<Animator>();
            PassengerDescriptor descriptor = body.GetComponent<PassengerDescriptor>();
            descriptor._genderType = name.Contains("Female") ? GenderType.Woman : GenderType.Man;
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
        /// Testland's bus stop beside the road's northbound lane: its area (the collider the stop manager sizes to the
        /// bus), its direction, two places of passengers waiting to board and two of those who got off.
        /// </summary>
        public static void BusStop()
        {
            GameObject stop = SceneBuilder.Object("BusStop", "TellaDor.Services.Passengers.BusStopPassengersDescriptor");
            stop.transform.position = new Vector3(7f, 0f, 100f);
            BusStopPassengersDescriptor descriptor = stop.GetComponent<BusStopPassengersDescriptor>();
            descriptor.Reset();
            GameObject area = new GameObject("Area");
            area.transform.SetParent(stop.transform, false);
            descriptor.busStopCollider = area.transform;
            GameObject direction = new GameObject("Direction");
            direction.transform.SetParent(stop.transform, false);
            descriptor.Direction = direction.transform;
            for (int i = 0; i < 2; i++)
            {
                descriptor.boardPassengers.Add(Place(stop, new Vector3(-1f, 0f, i), PassengerPose.Stand, PassengerType.Common));
                descriptor.unboardPassengers.Add(Place(stop, new Vector3(-2f, 0f, i), PassengerPose.Stand, PassengerType.Common));
            }
        }
    }
}
