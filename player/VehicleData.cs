using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using VehicleDatabase.DataModel;
using VehicleFactory;
using Breakdown = VehicleDynamics.Breakdown;

namespace Player
{
    /// <summary>
    /// The vehicle database asset that the VehicleDatabaseService prefab held (its DataModelManager's serialized user
    /// data): the user vehicle that the exercise template's VEHICLE_TYPE names, under its menu key, on its motor vehicle;
    /// and its VehiclePiecesCollection: the pieces the vehicle factories build it from (the root with the user vehicle,
    /// the physics with the vehicle-physics integration, the 3D model), every other piece empty (InstantiateFrom.None).
    /// </summary>
    public static class VehicleData
    {
        public const string TruckMenuKey = "TRUCK_R440";

        /// <summary>
        /// The asset names of the truck's network prefabs (the root and the 3D model): hexadecimal, as the network manager
        /// parses each registered prefab's name into its asset id.
        /// </summary>
        public const string RootAsset = "7a0c3e51b9d24f6e8c1a5b7d9e2f4a60", ModelAsset = "7a0c3e51b9d24f6e8c1a5b7d9e2f4a61";

        /// <summary>
        /// The network prefabs of the last database built, which the RegistryService prefab lists.
        /// </summary>
        public static List<GameObject> NetworkPrefabs { get; private set; } = new List<GameObject>();

        public static DataModelManager Manager(GameObject prefab)
        {
            DataModelManager manager = prefab.GetComponent<DataModelManager>();
            if (manager == null)
            {
                return null;
            }

            UserData data = new UserData();
            MotorVehicle truck = new MotorVehicle { id = 1, name = "Truck Scania R440" };
            data.motorVehicles.Add(truck);
            UserVehicle user = new UserVehicle { id = 1, name = "Truck Scania R440", key = TruckMenuKey, motorVehicleId = truck.id };
            data.userVehicles.Add(user);
            // The variables the helpers read by id: the motor vehicle's serialized settings (2); the user vehicle's statistics filter (4),
            // HUD data (8), allowed lanes (12) and HUD parameters (13).
            VehicleDynamics.SerializedSettings settings = SceneBuilder.Serialized(ScriptableObject.CreateInstance<VehicleDynamics.SerializedSettings>());
            settings.asimetricDragCoefficient = DragCoefficients;
            Write(truck, 2, settings);
            Write(user, 4, StatisticsData.Filter());
            Write(user, 8, Instructor.WithEventsPanel(SceneBuilder.Serialized(ScriptableObject.CreateInstance<HUDVehicleData>())));
            Write(user, 12, SceneBuilder.Serialized(ScriptableObject.CreateInstance<TellaDor.Services.Infraction.VehicleAllowedLanes>()));
            // The truck's gearbox is driven as a manual or an automatic one.
            HUDConfigurationParametersData hud = SceneBuilder.Serialized(ScriptableObject.CreateInstance<HUDConfigurationParametersData>());
            SceneBuilder.Set(hud, "_transmissionTypeList", new System.Collections.Generic.List<TransmissionType> { TransmissionType.MANUAL, TransmissionType.AUTOMATIC });
            Write(user, 13, hud);
            manager.userData = data;

            VehiclePiecesCollection pieces = prefab.GetComponent<VehiclePiecesCollection>();
            if (pieces != null)
            {
                UserVehiclePieceCollection userPieces = Pieces(new UserVehiclePieceCollection { id = 1, name = "Truck Scania R440" });
                userPieces.externalCameraPivotsPrefab = new VehiclePiece { instantiateFrom = VehiclePiece.InstantiateFrom.Prefab, prefab = Resources.BuildPrefab(ExternalCameras) };
                MotorVehiclePieceCollection motor = Pieces(new MotorVehiclePieceCollection { id = truck.id, name = truck.name });
                motor.rootPrefab = Piece(RootAsset, "TellaDor.Vehicles.ConfigurableUserVehicle", "TellaDor.Vehicles.UserVehicleBehaviourManager", "VehicleDynamics.ConfigurableMotorVehicle", "VehicleDynamics.Breakdown.MotorVehicleBreakdownController", "VehicleDynamics.Sensor.SensorController", "VehicleDynamics.ComponentBasedModel.InclinometerComponent", "VehicleDynamics.ComponentBasedModel.AidsComponent", "VehicleDynamics.ComponentBasedModel.VehicleGetter", "VehicleDynamics.ComponentBasedModel.Gearbox", "VehicleDynamics.ComponentBasedModel.GearboxPreselector", "VehicleDynamics.ForcefeedbackHardwareConnection",
                    "VehicleDynamics.IgnitionControllerComponent", "VehicleDynamics.SteeringWheelComponent", "VehicleDynamics.Input.MotorVehicleInput", "VehicleDynamics.Input.CommonInput");
                Root(motor.rootPrefab.prefab);
                motor.physicsPrefab = new VehiclePiece { instantiateFrom = VehiclePiece.InstantiateFrom.Prefab, prefab = Resources.BuildPrefab(BuildPhysics) };
                motor.model3DPrefab = new VehiclePiece { instantiateFrom = VehiclePiece.InstantiateFrom.Prefab, prefab = Resources.BuildPrefab(BuildModel) };
                NetworkPrefabs = new List<GameObject> { Networked(motor.rootPrefab.prefab), Networked(motor.model3DPrefab.prefab) };
                // The model is also a replay object: the record service records it, a replay makes it again by its GUID.
                motor.model3DPrefab.prefab.GetComponent<TellaDor.Services.Registry.RegistrableIdentity>().AddRegistryType(TellaDor.Services.Registry.RegistryType.Replay);
                motor.model3DPrefab.prefab.GetComponent<TellaDor.Services.Registry.RegistrableIdentity>().GUID = ModelAsset;
                motor.fuelTankPrefab = Piece("FuelTank", "VehicleDynamics.FuelTank");
                FuelTank(motor.fuelTankPrefab.prefab);
                motor.perceptionPrefab = Piece("Perception", "Perception.VehiclePerceptionController", "Perception.ConsciousnessController");
                motor.cameraPivotPrefab = Piece("CameraPivot", "CameraPivotDescritor");
                motor.piDrivingCameraPivotPrefab = Piece("PICameraPivot", "CameraPivotDescritor");
                motor.windshieldPrefab = Piece("Windshield", "TellaDor.Vehicles.WindshieldManager");
                // The windshield's rain-on-glass particles, which its glass helper configures in rain, hail and snow.
                Resources.BuildPrefab(() => new GameObject("RainOnGlass")).AddComponent<ParticleSystem>().transform.SetParent(motor.windshieldPrefab.prefab.transform);
                pieces.UserVehicles = new List<UserVehiclePieceCollection> { userPieces };
                pieces.MotorVehicles = new List<MotorVehiclePieceCollection> { motor };
                pieces.Trailers = new List<TrailerPieceCollection>();
            }

            Passengers.Bus(data, pieces);
            Mining.Loader(data, pieces);
            Sounds.Vehicles(data);
            return manager;
        }

        /// <summary>
        /// The drag coefficients of a vehicle's sides, roof and front (the truck's, which the bus and the loader take).
        /// </summary>
        internal static readonly Vector3 DragCoefficients = new Vector3(1f, 1f, 0.7f);

        /// <summary>
        /// A variable of a database item (a motor or user vehicle) that holds an object.
        /// </summary>
        internal static void Write(ItemWithVariables item, int id, Object value)
        {
            item.values.Write(new VariableDefinition { id = id, VarType = VariableDefinition.VariableType.Object }, value);
        }

        /// <summary>
        /// Another vehicle's pieces: the truck's (the first motor vehicle's), with its own physics and model built from the
        /// truck's, and its user vehicle's pieces.
        /// </summary>
        internal static void AddPieces(VehiclePiecesCollection pieces, MotorVehicle motor, UserVehicle user, System.Func<GameObject, GameObject> physics, System.Func<GameObject, GameObject> model)
        {
            MotorVehiclePieceCollection truck = pieces.MotorVehicles[0];
            MotorVehiclePieceCollection vehicle = new MotorVehiclePieceCollection { id = motor.id, name = motor.name };
            foreach (FieldInfo field in typeof(MotorVehiclePieceCollection).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.FieldType == typeof(VehiclePiece))
                {
                    field.SetValue(vehicle, field.GetValue(truck));
                }
            }

            vehicle.physicsPrefab = new VehiclePiece { instantiateFrom = VehiclePiece.InstantiateFrom.Prefab, prefab = Resources.BuildPrefab(() => physics(truck.physicsPrefab.prefab)) };
            vehicle.model3DPrefab = new VehiclePiece { instantiateFrom = VehiclePiece.InstantiateFrom.Prefab, prefab = Resources.BuildPrefab(() => model(truck.model3DPrefab.prefab)) };
            pieces.MotorVehicles.Add(vehicle);
            pieces.UserVehicles.Add(new UserVehiclePieceCollection { id = user.id, name = user.name, externalCameraPivotsPrefab = pieces.UserVehicles[0].externalCameraPivotsPrefab });
        }

        /// <summary>
        /// The last vehicle's root: the truck's, as a motor vehicle (which holds doors, a ramp and the machines'
        /// controllers), a network prefab of its own (listed with the roots, ahead of the models), with the parts the vehicle
        /// adds.
        /// </summary>
        internal static void MotorVehicleRoot(VehiclePiecesCollection pieces, string asset, System.Action<GameObject, Component> parts)
        {
            MotorVehiclePieceCollection vehicle = pieces.MotorVehicles[pieces.MotorVehicles.Count - 1];
            GameObject truckRoot = vehicle.rootPrefab.prefab;
            vehicle.rootPrefab = new VehiclePiece { instantiateFrom = VehiclePiece.InstantiateFrom.Prefab, prefab = Resources.BuildPrefab(() =>
            {
                GameObject root = Object.Instantiate(truckRoot);
                root.name = asset;
                Object.DestroyImmediate(SceneBuilder.Of(root, "VehicleDynamics.ConfigurableMotorVehicle"));
                parts(root, SceneBuilder.Add(root, "VehicleDynamics.MotorVehicle"));
                return root;
            }) };
            NetworkPrefabs.Insert(0, vehicle.rootPrefab.prefab);
        }

        /// <summary>
        /// The root's inspector values: the user vehicle left disabled (it runs from its OnReady on), the rotation
        /// sensor's full angles (the limits its inspector allows), and no fifth-wheel breakdown (the truck's dynamics hold no
        /// fifth wheel); its accelerometer, static info and drag force.
        /// </summary>
        private static void Root(GameObject root)
        {
            ((Behaviour)SceneBuilder.Of(root, "TellaDor.Vehicles.ConfigurableUserVehicle")).enabled = false;
            SceneBuilder.Set(SceneBuilder.Get(SceneBuilder.Of(root, "VehicleDynamics.Sensor.SensorController"), "rotation"), "maxAngles", new Vector3(30f, 180f, 30f));
            SceneBuilder.Set(SceneBuilder.Get(SceneBuilder.Of(root, "VehicleDynamics.Breakdown.MotorVehicleBreakdownController"), "fifthWheelBroken"), "enabled", false);
            root.AddComponent<VehicleDynamics.ComponentBasedModel.AccelerometerComponent>();
            SceneBuilder.Add(root, "VehicleDynamics.ComponentBasedModel.StaticInfoComponent");
            SceneBuilder.Add(root, "VehicleDynamics.VehicleDragForce");
            Input(root);
        }

        /// <summary>
        /// The truck's input modules as its inspector enabled them: the two-contact key (Key1, Key2), the steering wheel, the throttle pedal to the
        /// throttle channel, the brake pedal and handbrake, the clutch pedal, the manual gearbox's stick (each gear's position to its gear, R
        /// to reverse, N to neutral) and its sequential shifts (up, down), the automatic gearbox's stick (P, R, N, D), and the breakdowns: the
        /// repair and each of the truck's breakdowns toggled by its action (the instructor's failure buttons send them); the other
        /// modules of the input components are off.
        /// </summary>
        private static void Input(GameObject root)
        {
            VehicleDynamics.Input.MotorVehicleInput motor = root.GetComponent<VehicleDynamics.Input.MotorVehicleInput>();
            motor.ignition.enabled = true;
            motor.steeringWheel.enabled = true;
            motor.throttle.enabled = true;
            motor.throttle.inputActionId = RewiredActions.Vehicle_Throttle;
            motor.throttle.axisId = VehiclePhysics.InputData.Throttle;
            motor.brakes.enabled = true;
            motor.brakes.brakeAxis = RewiredActions.Vehicle_Brake;
            motor.clutch.enabled = true;
            motor.clutch.clutchId = RewiredActions.Vehicle_Clutch;
            motor.gearInput.enabled = true;
            motor.gearInput.hasManualPreselectorShift = false;
            motor.gearInput.gearStick = new List<VehicleDynamics.Input.BaseInputModule.SeveralInputToValue>
            {
                new VehicleDynamics.Input.BaseInputModule.SeveralInputToValue { name = "R", value = -1, actionsId = new[] { RewiredActions.Gearbox_GearR1 } },
                new VehicleDynamics.Input.BaseInputModule.SeveralInputToValue { name = "N", value = 0, actionsId = new[] { RewiredActions.Gearbox_GearN } },
            };
            int[] gears = { RewiredActions.Gearbox_Gear1, RewiredActions.Gearbox_Gear2, RewiredActions.Gearbox_Gear3, RewiredActions.Gearbox_Gear4, RewiredActions.Gearbox_Gear5, RewiredActions.Gearbox_Gear6,
                RewiredActions.Gearbox_Gear7, RewiredActions.Gearbox_Gear8, RewiredActions.Gearbox_Gear9, RewiredActions.Gearbox_Gear10, RewiredActions.Gearbox_Gear11, RewiredActions.Gearbox_Gear12,
                RewiredActions.Gearbox_Gear13, RewiredActions.Gearbox_Gear14, RewiredActions.Gearbox_Gear15, RewiredActions.Gearbox_Gear16 };
            for (int i = 0; i < gears.Length; i++)
            {
                motor.gearInput.gearStick.Add(new VehicleDynamics.Input.BaseInputModule.SeveralInputToValue { name = (i + 1).ToString(), value = i + 1, actionsId = new[] { gears[i] } });
            }

            motor.gearInput.gearShift = new[]
            {
                new VehicleDynamics.Input.BaseInputModule.InputToValue("Up", 1, RewiredActions.Gearbox_GearShiftUp),
                new VehicleDynamics.Input.BaseInputModule.InputToValue("Down", -1, RewiredActions.Gearbox_GearShiftDown),
            };
            motor.gearInput.automaticStick = new List<VehicleDynamics.Input.BaseInputModule.InputToValue>
            {
                new VehicleDynamics.Input.BaseInputModule.InputToValue("P", (int)VehiclePhysics.Gearbox.AutomaticGear.P, RewiredActions.Gearbox_Parking),
                new VehicleDynamics.Input.BaseInputModule.InputToValue("R", (int)VehiclePhysics.Gearbox.AutomaticGear.R, RewiredActions.Gearbox_Reverse),
                new VehicleDynamics.Input.BaseInputModule.InputToValue("N", (int)VehiclePhysics.Gearbox.AutomaticGear.N, RewiredActions.Gearbox_Neutral),
                new VehicleDynamics.Input.BaseInputModule.InputToValue("D", (int)VehiclePhysics.Gearbox.AutomaticGear.D, RewiredActions.Gearbox_Drive),
            };
            VehicleDynamics.Input.BreakdownInput breakdowns = root.GetComponent<VehicleDynamics.Input.CommonInput>().breakdownInput;
            breakdowns.enabled = true;
            breakdowns.breakdownList = new List<VehicleDynamics.Input.BreakdownInput.Element>();
            foreach ((int action, Breakdown.Id id) in new[]
            {
                (RewiredActions.Breakdown_No_Fuel, Breakdown.Id.NoFuel), (RewiredActions.Breakdown_Break_Glass, Breakdown.Id.GlassBroken),
                (RewiredActions.Breakdown_Wheel_Puncture, Breakdown.Id.Puncture), (RewiredActions.Breakdown_Blowout_Left_Tire, Breakdown.Id.BlowoutLeftTire),
                (RewiredActions.Breakdown_Break_Brakes, Breakdown.Id.BrakeFailure), (RewiredActions.Breakdown_Overheating, Breakdown.Id.Overheating),
                (RewiredActions.Breakdown_Wheel_Misalignment, Breakdown.Id.WheelMisalignment), (RewiredActions.Breakdown_Break_Suspension, Breakdown.Id.SuspensionFailure),
                (RewiredActions.Breakdown_Break_Lights, Breakdown.Id.LightsFailure), (RewiredActions.Breakdown_Break_Left_Mirror, Breakdown.Id.LeftMirrorBroken),
                (RewiredActions.Breakdown_Break_Right_Mirror, Breakdown.Id.RightMirrorBroken), (RewiredActions.Breakdown_Break_Clutch, Breakdown.Id.ClutchBroken),
                (RewiredActions.Breakdown_Break_Motor, Breakdown.Id.EngineFailure), (RewiredActions.Breakdown_Break__Door, Breakdown.Id.DoorBroken),
                (RewiredActions.Breakdown_Break_Steer, Breakdown.Id.SteeringBroken), (RewiredActions.Breakdown_MudGlass, Breakdown.Id.DirtyGlass),
                (RewiredActions.Breakdown_Break_ABS, Breakdown.Id.AbsBroken), (RewiredActions.Breakdown_Break_ASR, Breakdown.Id.AsrBroken),
                (RewiredActions.Breakdown_Break_ESP, Breakdown.Id.EspBroken),
            })
            {
                breakdowns.breakdownList.Add(new VehicleDynamics.Input.BreakdownInput.Element { actionId = action, breakdownId = id });
            }
        }

        /// <summary>
        /// The fuel tank's inspector values: a full 400 l tank of diesel (its density in kg/l, its stoichiometric air-fuel
        /// ratio, its kg of CO2 a litre), its reserve at a tenth.
        /// </summary>
        private static void FuelTank(GameObject tank)
        {
            VehicleDynamics.Fuel diesel = ScriptableObject.CreateInstance<VehicleDynamics.Fuel>();
            SceneBuilder.Set(diesel, "density", 0.832f);
            SceneBuilder.Set(diesel, "airFuelRatio", 14.5f);
            SceneBuilder.Set(diesel, "co2", 2.68f);
            Component component = SceneBuilder.Of(tank, "VehicleDynamics.FuelTank");
            SceneBuilder.Set(component, "fuel", diesel);
            SceneBuilder.Set(component, "capacity", 400f);
            SceneBuilder.Set(component, "quantity", 400f);
            SceneBuilder.Set(component, "reserveRate", 0.1f);
        }

        /// <summary>
        /// A piece collection as the inspector serializes it: every piece present, with nothing to load.
        /// </summary>
        private static T Pieces<T>(T collection)
        {
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.FieldType == typeof(VehiclePiece))
                {
                    field.SetValue(collection, new VehiclePiece());
                }
            }

            return collection;
        }

        /// <summary>
        /// The truck's physics: the vehicle-physics controller on a rigidbody, two axles of two wheels, its final drive, the
        /// steering wheel's device input (linear: its bias at a half), its integration (no collider layer to change) and its body.
        /// </summary>
        private static GameObject BuildPhysics()
        {
            GameObject physics = SceneBuilder.Object("Physics", "VPPIntegration", "UnityEngine.Rigidbody", "VehiclePhysics.JALTALOR_VPWheelDeviceInput");
            // The vehicle's data hold no mass: the body weighs as a two-axle rigid truck does empty, 10 t.
            physics.GetComponent<Rigidbody>().mass = 10000f;
            VehiclePhysics.VPVehicleController controller = physics.AddComponent<VehiclePhysics.VPVehicleController>();
            List<VehiclePhysics.PlatformVehicleBase.Axle> axles = new List<VehiclePhysics.PlatformVehicleBase.Axle>();
            foreach (float z in new[] { 2.5f, -2.5f })
            {
                axles.Add(new VehiclePhysics.PlatformVehicleBase.Axle { leftWheel = Wheel(physics, -1f, z), rightWheel = Wheel(physics, 1f, z) });
            }

            controller.axles = axles.ToArray();
            controller.differential.gearRatio = 4f;
            physics.GetComponent<VehiclePhysics.JALTALOR_VPWheelDeviceInput>().steeringNonLinearBias = 0.5f;
            Component integration = SceneBuilder.Of(physics, "VPPIntegration");
            SceneBuilder.Set(integration, "vehicle", controller);
            SceneBuilder.Set(SceneBuilder.Get(integration, "layerChanger"), "changeLayers", false);
            // The body's collider on the vehicle's layer, from which its size (and the wind's area on it) is measured.
            SceneBuilder.Set(SceneBuilder.Get(integration, "layerChanger"), "defaultLayer", "Default");
            GameObject body = new GameObject("Body");
            body.transform.SetParent(physics.transform);
            BoxCollider box = body.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 2f, 0f);
            box.size = new Vector3(2.5f, 3f, 8f);
            return physics;
        }

        /// <summary>
        /// The truck's 3D model: its wheels' descriptor, its body (one skinned mesh) and the driver's camera pivot.
        /// </summary>
        private static GameObject BuildModel()
        {
            GameObject model = SceneBuilder.Object(ModelAsset, "WheelsDescriptor", "VehicleMeshDescriptor");
            GameObject body = new GameObject("Body");
            body.transform.SetParent(model.transform);
            SceneBuilder.Set(SceneBuilder.Of(model, "VehicleMeshDescriptor"), "mainSkinnedMesh", body.AddComponent<SkinnedMeshRenderer>());
            GameObject driver = new GameObject("DrivingPivot");
            driver.transform.SetParent(model.transform);
            driver.transform.localPosition = new Vector3(-0.6f, 2.2f, 2f);
            driver.AddComponent<TellaDor.Services.AWSCamera.Pivot>().Pivots.Add(new TellaDor.Services.AWSCamera.PivotTypeIsUsed(TellaDor.Services.AWSCamera.PIVOT_TYPE.DRIVING, true));
            // The model's wheels, an axle's left and right one (the replay records their turn).
            WheelsDescriptor wheels = model.GetComponent<WheelsDescriptor>();
            for (int i = 0; i < 2; i++)
            {
                WheelsDescriptor.Axle axle = new WheelsDescriptor.Axle { index = i, uniqueWheel = new WheelsDescriptor.WheelDescriptor() };
                axle.leftWheel.wheel = ModelWheel(model, "Wheel" + i + "L", -1f, i == 0 ? 2.5f : -2f);
                axle.rightWheel.wheel = ModelWheel(model, "Wheel" + i + "R", 1f, i == 0 ? 2.5f : -2f);
                wheels.axles.Add(axle);
            }

            return model;
        }

        /// <summary>
        /// The user vehicle's external cameras, which the camera service puts on its model: the external pivots behind, in
        /// front and on each side looking at it, and the traffic pivot high behind it.
        /// </summary>
        private static GameObject ExternalCameras()
        {
            GameObject cameras = new GameObject("ExtCam");
            foreach ((string name, TellaDor.Services.AWSCamera.PIVOT_TYPE type, Vector3 position, float yaw) in new[]
            {
                ("Behind", TellaDor.Services.AWSCamera.PIVOT_TYPE.EXTERNAL, new Vector3(0f, 4f, -12f), 0f), ("Front", TellaDor.Services.AWSCamera.PIVOT_TYPE.EXTERNAL, new Vector3(0f, 3f, 10f), 180f),
                ("Left", TellaDor.Services.AWSCamera.PIVOT_TYPE.EXTERNAL, new Vector3(-8f, 3f, 0f), 90f), ("Right", TellaDor.Services.AWSCamera.PIVOT_TYPE.EXTERNAL, new Vector3(8f, 3f, 0f), -90f),
                ("Traffic", TellaDor.Services.AWSCamera.PIVOT_TYPE.TRAFFIC, new Vector3(0f, 12f, -25f), 0f),
            })
            {
                GameObject pivot = new GameObject(name);
                pivot.transform.SetParent(cameras.transform);
                pivot.transform.localPosition = position;
                pivot.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
                pivot.AddComponent<TellaDor.Services.AWSCamera.Pivot>().Pivots.Add(new TellaDor.Services.AWSCamera.PivotTypeIsUsed(type, true));
            }

            return cameras;
        }

        private static Transform ModelWheel(GameObject model, string name, float x, float z)
        {
            Transform wheel = new GameObject(name).transform;
            wheel.SetParent(model.transform);
            wheel.localPosition = new Vector3(x, 0.5f, z);
            return wheel;
        }

        /// <summary>
        /// A prefab as a network object: its network identity, its registrable identity marked for the network registry, and
        /// its transform sync where the sync takes it (the model: the instructor's copy follows it).
        /// </summary>
        internal static GameObject Networked(GameObject prefab)
        {
            prefab.AddComponent<UnityEngine.Networking.NetworkIdentity>();
            NetAuthorityBehaviour.AddBehaviour<TransformSync>(prefab);
            ((TellaDor.Services.Registry.RegistrableIdentity)SceneBuilder.Add(prefab, "TellaDor.Services.Registry.RegistrableIdentity")).AddRegistryType(TellaDor.Services.Registry.RegistryType.Network);
            return prefab;
        }

        private static VehiclePhysics.VPWheelCollider Wheel(GameObject physics, float x, float z)
        {
            GameObject wheel = new GameObject("Wheel");
            wheel.transform.SetParent(physics.transform);
            wheel.transform.localPosition = new Vector3(x, 0.5f, z);
            VehiclePhysics.VPWheelCollider collider = wheel.AddComponent<VehiclePhysics.VPWheelCollider>();
            collider.radius = 0.5f;
            return collider;
        }

        private static VehiclePiece Piece(string name, params string[] classNames)
        {
            return new VehiclePiece { instantiateFrom = VehiclePiece.InstantiateFrom.Prefab, prefab = SceneBuilder.Prefab(name, classNames) };
        }
    }
}
