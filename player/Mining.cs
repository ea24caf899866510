using Obi;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using UnityEngine.SceneManagement;
using VehicleDatabase.DataModel;
using VehicleFactory;

namespace Player
{
    /// <summary>
    /// What the mining exercise's scenes and prefabs held: the Mineland scenery (the deformable terrains' manager, the pile
    /// as a deformable terrain and the sand dumper's zone) and the wheel loader in the vehicle database, whose bucket
    /// cuts the terrain and loads the particles it takes.
    /// </summary>
    public static class Mining
    {
        public const string Mineland = "Mineland";
        public const string LoaderMenuKey = VehicleDatabase.MenuKey.IxberiaWA900;

        /// <summary>
        /// The asset name of the loader's model, a network prefab (hexadecimal, as the network manager parses it).
        /// </summary>
        public const string ModelAsset = "7a0c3e51b9d24f6e8c1a5b7d9e2f4a63";

        /// <summary>
        /// The asset name of the loader's root, a network prefab of its own.
        /// </summary>
        public const string RootAsset = "7a0c3e51b9d24f6e8c1a5b7d9e2f4a67";

        public static void Register()
        {
            SceneManager.RegisterScene(Mineland, BuildMineland);
        }

        /// <summary>
        /// Mineland (SCENARIO Mineland, loaded additively into SimulationScene): flat ground; the haul road's traffic
        /// system (Testland's lanes, where the dumpers that carry the cargo away drive, and the spawner); the deformable terrains'
        /// manager with its particle solver, emitter (its material) and renderer, at a sand density of 1600 kg/m3; the
        /// pile ahead of the spawn point, a Unity terrain of 16 x 16 m in 0.5 m samples, 1 m high (of 4 m), registered by
        /// its wrapper (injected with the scene's injectables), within its loading area (a tagged trigger); and the sand
        /// dumper's zone past it, a trigger 2 to 4 m above the ground, which the bucket raised by the boom reaches into without
        /// hitting it, to unload what it took.
        /// </summary>
        private static void BuildMineland(Scene scene)
        {
            GameObject ground = new GameObject("Ground");
            ground.AddComponent<BoxCollider>().size = new Vector3(1000f, 1f, 1000f);
            ground.transform.position = new Vector3(0f, -0.5f, 0f);

            GameObject traffic = new GameObject("Traffic System");
            SceneBuilder.Set(SceneBuilder.Add(traffic, "TSMainManager"), "lanes", ExerciseWorld.TestlandLanes());
            SceneBuilder.Add(traffic, "JALTALORTrafficSpawner");

            GameObject particles = new GameObject("DeformableTerrainsManager");
            particles.AddComponent<ObiSolver>();
            particles.AddComponent<ObiEmitter>().EmitterMaterial = ScriptableObject.CreateInstance<ObiEmitterMaterial>();
            particles.AddComponent<ObiInstancedParticleRenderer>();
            particles.AddComponent<Manager>().CargoDensity = 1600f;

            GameObject pile = new GameObject("Pile");
            pile.layer = LayerMask.NameToLayer("P_SandTerrain");
            pile.SetActive(false);
            pile.transform.position = new Vector3(-8f, 0f, 4.5f);
            TerrainData heights = new TerrainData { heightmapResolution = 33, size = new Vector3(16f, 4f, 16f) };
            float[,] flat = new float[33, 33];
            for (int z = 0; z < 33; z++)
            {
                for (int x = 0; x < 33; x++)
                {
                    flat[z, x] = 0.25f;
                }
            }

            heights.SetHeights(0, 0, flat);
            pile.AddComponent<Terrain>().terrainData = heights;
            pile.AddComponent<TerrainCollider>().terrainData = heights;
            pile.AddComponent<ObiCollider>();
            pile.AddComponent<UnityTerrainWrapper>();
            pile.AddComponent<DeformableTerrain>();
            pile.AddComponent<DeformableTerrainWrapper>();
            SceneBuilder.Set(pile.GetComponent<MultiTag>(), "tags", new System.Collections.Generic.List<Tags> { Tags.SceneInjectable });
            pile.SetActive(true);
            GameObject loading = new GameObject("LoadingArea");
            loading.transform.position = new Vector3(0f, 1f, 12.5f);
            BoxCollider area = loading.AddComponent<BoxCollider>();
            area.isTrigger = true;
            area.size = new Vector3(16f, 2f, 16f);
            SceneBuilder.Set(loading.AddComponent<MultiTag>(), "tags", new System.Collections.Generic.List<Tags> { Tags.LoadingArea });

            GameObject dumper = new GameObject("SandDumperZone");
            dumper.transform.position = new Vector3(0f, 3f, 27f);
            BoxCollider unloadArea = dumper.AddComponent<BoxCollider>();
            unloadArea.isTrigger = true;
            unloadArea.size = new Vector3(3f, 2f, 6f);
            UnloadZoneContainer zone = dumper.AddComponent<UnloadZoneContainer>();
            zone._unloadZone = UnloadZone.SandDumper;
            zone.zoneMaxCargo = 20000f;
            Sounds.Mineland();
        }

        /// <summary>
        /// The wheel loader: its user vehicle under its menu key on its motor vehicle, whose load is its bucket's (up to
        /// 5 t); the truck's pieces with the loader's root (a motor vehicle, whose wheel loader the machinery input's bucket
        /// control moves), physics (its bucket) and model (its load).
        /// </summary>
        public static void Loader(UserData data, VehiclePiecesCollection pieces)
        {
            MotorVehicle motor = new MotorVehicle { id = VehicleDatabase.MotorVehicleId.IxberiaWA900, name = "Wheel loader" };
            data.motorVehicles.Add(motor);
            UserVehicle user = new UserVehicle { id = VehicleDatabase.UserVehicleId.IxberiaWA900, name = "Wheel loader", key = LoaderMenuKey, motorVehicleId = motor.id };
            data.userVehicles.Add(user);
            VehicleDynamics.SerializedSettings settings = ScriptableObject.CreateInstance<VehicleDynamics.SerializedSettings>();
            settings.cargoSettings = Load();
            settings.asimetricDragCoefficient = VehicleData.DragCoefficients;
            VehicleData.Write(motor, 2, SceneBuilder.Serialized(settings));
            VehicleData.Write(user, 4, StatisticsData.Filter());
            VehicleData.Write(user, 8, SceneBuilder.Serialized(ScriptableObject.CreateInstance<HUDVehicleData>()));
            VehicleData.Write(user, 12, SceneBuilder.Serialized(ScriptableObject.CreateInstance<TellaDor.Services.Infraction.VehicleAllowedLanes>()));
            VehicleData.Write(user, 13, SceneBuilder.Serialized(ScriptableObject.CreateInstance<HUDConfigurationParametersData>()));
            if (pieces == null)
            {
                return;
            }

            VehicleData.AddPieces(pieces, motor, user, Physics, Model);
            VehicleData.MotorVehicleRoot(pieces, RootAsset, (root, vehicle) =>
                ((VehicleDynamics.Input.MachineryInput)SceneBuilder.Add(root, "VehicleDynamics.Input.MachineryInput")).wheelLoaderInput.enabled = true);
        }

        /// <summary>
        /// The bucket's load: up to 5 t.
        /// </summary>
        private static VehicleDynamics.Cargo.Settings Load()
        {
            return new VehicleDynamics.Cargo.Settings { hasCargo = true, type = VehicleDynamics.Cargo.Type.Bucket, payload = 5000f };
        }

        /// <summary>
        /// The loader's physics: the truck's, with its body (the collider that particles hit, on the machine's layer), its
        /// boom (its joint at the body's front, 2 m above the ground) and under it the bucket at the front, lowered to the
        /// ground: a 2.4 m wide box that counts the particles it takes (their volume, once each: it takes them in) and cuts the
        /// terrain in a 0.6 m sphere; its cargo container (the vehicle's load) filled by its cargo manager with the counted
        /// mass, and the unload-zone checker below it; the loader's control raises the boom and turns the bucket (their
        /// joints; the boom starts lowered), and its unloading manager empties the container into the zone it is over once the
        /// bucket tips forward past 20 degrees (all of it past 40); curled back it holds its load.
        /// </summary>
        private static GameObject Physics(GameObject truckPhysics)
        {
            GameObject physics = Object.Instantiate(truckPhysics);
            physics.name = "LoaderPhysics";
            // The vehicle's data hold no mass: the body weighs as a wheel loader of a 5 t bucket does, 20 t.
            physics.GetComponent<Rigidbody>().mass = 20000f;
            GameObject boom = new GameObject("Boom");
            boom.transform.SetParent(physics.transform, false);
            boom.transform.localPosition = new Vector3(0f, 1f, 2f);
            GameObject bucket = new GameObject("Bucket");
            bucket.transform.SetParent(boom.transform, false);
            bucket.transform.localPosition = new Vector3(0f, -1.4f, 1.8f);
            BoxCollider box = bucket.AddComponent<BoxCollider>();
            box.size = new Vector3(2.4f, 1.2f, 1.2f);
            ParticleDetector detector = bucket.AddComponent<ParticleDetector>();
            detector.gatherVolume = true;
            detector.destroyParticlesOnContact = true;
            detector.resetVolumeEveryFixedUpdate = false;
            bucket.AddComponent<TerrainModifier>().radius = 0.6f;
            bucket.AddComponent<TerrainModifierWrapper>();
            VehicleCargoContainer container = bucket.AddComponent<VehicleCargoContainer>();
            GameObject checker = new GameObject("UnloadZoneChecker");
            checker.transform.SetParent(bucket.transform, false);
            checker.transform.localPosition = new Vector3(0f, -1f, 0f);
            checker.AddComponent<BoxCollider>().isTrigger = true;
            PhysicCargoManager cargo = bucket.AddComponent<PhysicCargoManager>();
            cargo.cargoContainer = container;
            cargo.detector = detector;
            VehiclePhysics.Specialized.WheelLoaderControl control = (VehiclePhysics.Specialized.WheelLoaderControl)SceneBuilder.Add(physics, "VehiclePhysics.Specialized.WheelLoaderControl");
            control.boomJoint = boom.AddComponent<VehiclePhysics.VPVehicleJoint>();
            control.bucketJoint = bucket.AddComponent<VehiclePhysics.VPVehicleJoint>();
            control.startBoomPosition = 0f;
            UserVirtualCargoManager unloading = (UserVirtualCargoManager)SceneBuilder.Add(bucket, "UserVirtualCargoManager");
            unloading.container = container;
            unloading.angleSign = Vector3.down;
            unloading.degreesToBeginUnload = 20f;
            unloading.degreesToEndUnload = 40f;
            SceneBuilder.Set(unloading, "_checker", checker.AddComponent<UnloadZoneChecker>());
            GameObject body = new GameObject("Body");
            body.transform.SetParent(physics.transform, false);
            body.transform.localPosition = new Vector3(0f, 1.5f, 0f);
            BoxCollider chassis = body.AddComponent<BoxCollider>();
            chassis.size = new Vector3(2.5f, 2f, 6f);
            object layers = SceneBuilder.Get(SceneBuilder.Of(physics, "VPPIntegration"), "layerChanger");
            SceneBuilder.Set(layers, "otherLayers", new[] { new ColliderLayerChangerManager.ColliderLayerChanger("P_Machine", new Collider[] { chassis }) });
            return physics;
        }

        /// <summary>
        /// The loader's 3D model (a network prefab of its own): the truck's body, with its load (the cargo manager of the
        /// bucket's weight).
        /// </summary>
        private static GameObject Model(GameObject truckModel)
        {
            GameObject model = Object.Instantiate(truckModel);
            model.name = ModelAsset;
            VehicleData.NetworkPrefabs.Add(model);
            GameObject cargo = SceneBuilder.Object("Load", "VehicleDynamics.CargoManager");
            cargo.transform.SetParent(model.transform, false);
            VehicleDynamics.CargoManager load = cargo.GetComponent<VehicleDynamics.CargoManager>();
            load.createWhenVehicleReady = true;
            load.settings = Load();
            return model;
        }
    }
}
