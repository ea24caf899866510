using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;

namespace Player
{
    /// <summary>
    /// What the exercise's scenes and prefabs held for the world around the user: Testland's traffic lanes, the traffic
    /// vehicle factory's car, the road's grip at each weather, the special screens and the performance debugger.
    /// </summary>
    public static class ExerciseWorld
    {
        /// <summary>
        /// Testland's road beside the yard: two lanes of points every 5 m, 1 km long, 10 m and 14 m east of the spawn
        /// point, one each way (north on x 10, south on x 14), each turning into the other at its end, at 50 km/h.
        /// </summary>
        public static TSLaneInfo[] TestlandLanes()
        {
            return new[] { Lane(10f, -500f, 5f, 1), Lane(14f, 500f, -5f, 0) };
        }

        private static TSLaneInfo Lane(float x, float startZ, float step, int nextLane)
        {
            TSPoints[] points = Enumerable.Range(0, 201).Select(i => new TSPoints { point = new Vector3(x, 0f, startZ + step * i), distanceToNextPoint = 5f }).ToArray();
            return new TSLaneInfo
            {
                points = points,
                StartingPoint = points[0].point,
                EndPoint = points[points.Length - 1].point,
                connectors = new[] { new TSLaneConnector { nextLane = nextLane, direction = TSLaneConnector.Direction.Left, points = new TSPoints[0] } },
                totalDistance = 5f * (points.Length - 1),
                localizedMaxSpeed = 14,
            };
        }

        /// <summary>
        /// The traffic vehicle factory's car (a Focus; the creation service pools its pieces by name, so each has the car's): its root (the simple car, its AI and navigation, its rigidbody),
        /// its physics (the body collider, standing on its base) and its graphics (a 5 m long body; its minimap icon above it, its dust cloud behind
        /// and its dipped headlight in front, each a blank prefab that the graphics creator places on its pivot), each a prefab piece.
        /// </summary>
        public static TrafficVehiclePieceCollection TrafficCar()
        {
            GameObject root = Resources.BuildPrefab(() =>
            {
                GameObject body = SceneBuilder.Object("Focus", "JALTALORTrafficSimpleCar", "JALTALORTrafficAI", "JALTALORTrafficNavigator");
                body.AddComponent<Rigidbody>();
                Sounds.TrafficCar(body);
                return body;
            });
            GameObject physics = Resources.BuildPrefab(() =>
            {
                GameObject body = SceneBuilder.Object("FocusPhysics", "JALTALORTrafficVehiclePhysicsDescriptor");
                BoxCollider collider = body.AddComponent<BoxCollider>();
                collider.size = new Vector3(2f, 1.5f, 5f);
                collider.center = new Vector3(0f, 0.75f, 0f);
                SceneBuilder.Set(body.GetComponent<JALTALORTrafficVehiclePhysicsDescriptor>(), "_collider", collider);
                return body;
            });
            GameObject graphics = Resources.BuildPrefab(() =>
            {
                GameObject model = SceneBuilder.Object("FocusGraphics", "JALTALORTrafficVehicleGraphicsDescriptor");
                MeshRenderer body = model.AddComponent<MeshRenderer>();
                body.localBounds = new Bounds(Vector3.zero, new Vector3(2f, 1.5f, 5f));
                JALTALORTrafficVehicleGraphicsDescriptor descriptor = model.GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
                SceneBuilder.Set(descriptor, "_chasisRenderer", body);
                descriptor.MinimapIcon = new GameObject("MinimapIcon");
                descriptor.MinimapIconPivot = Child(model, "MinimapIconPivot").transform;
                descriptor.MinimapIconPivot.localPosition = new Vector3(0f, 3f, 0f);
                descriptor.DustParticleSystem = new GameObject("DustCloud").AddComponent<ParticleSystem>();
                descriptor.DustParticleSystemPivot = Child(model, "DustPivot").transform;
                descriptor.DustParticleSystemPivot.localPosition = new Vector3(0f, 0f, -2.5f);
                descriptor.DipLight = new GameObject("DipLight", typeof(Light)).transform;
                descriptor.DipLightPivot = Child(model, "DipLightPivot").transform;
                descriptor.DipLightPivot.localPosition = new Vector3(0f, 0.7f, 2.5f);
                return model;
            });
            TrafficVehiclePieceCollection car = new TrafficVehiclePieceCollection();
            SceneBuilder.Set(car, "_id", TrafficVehicleInfo.Id.Focus);
            SceneBuilder.Set(car, "_rootPrefab", new VehiclePiece { instantiateFrom = VehiclePiece.InstantiateFrom.Prefab, prefab = root });
            SceneBuilder.Set(car, "_physicsPrefab", new VehiclePiece { instantiateFrom = VehiclePiece.InstantiateFrom.Prefab, prefab = physics });
            SceneBuilder.Set(car, "_model3DPrefab", new VehiclePiece { instantiateFrom = VehiclePiece.InstantiateFrom.Prefab, prefab = graphics });
            return car;
        }

        /// <summary>
        /// The road's grip at each weather that the ground manager applies: x at intensity 0, y at intensity 1.
        /// </summary>
        public static List<WeatherGroundMaterialData> AsphaltWeathers()
        {
            return new[]
            {
                (WeatherGroundMaterialData.Weather.Dry, 1f, 1f), (WeatherGroundMaterialData.Weather.Wet, 0.8f, 0.5f),
                (WeatherGroundMaterialData.Weather.Icy, 0.4f, 0.1f), (WeatherGroundMaterialData.Weather.Snow15, 0.3f, 0.3f),
                (WeatherGroundMaterialData.Weather.Snow30, 0.25f, 0.25f), (WeatherGroundMaterialData.Weather.Snow40, 0.2f, 0.2f),
                (WeatherGroundMaterialData.Weather.Chains, 0.7f, 0.7f), (WeatherGroundMaterialData.Weather.Aquaplaning, 0.05f, 0.05f),
            }.Select(w => new WeatherGroundMaterialData { weather = w.Item1, grip = new Vector2(w.Item2, w.Item3) }).ToList();
        }

        /// <summary>
        /// The special screen manager's database: a screen prefab per SpecialScreenID, each a RectTransform root with its
        /// screen class (the video and gif screens with their canvas and player or image; the results screen with its exit
        /// button, its rows' parents and its row prefabs).
        /// </summary>
        public static SpecialScreenDatabase SpecialScreens()
        {
            SpecialScreenDatabase database = ScriptableObject.CreateInstance<SpecialScreenDatabase>();
            Screen(database, SpecialScreenID.Test, null);
            Screen(database, SpecialScreenID.Video, "VideoScreen", "UnityEngine.Video.VideoPlayer", "UnityEngine.Canvas");
            Screen(database, SpecialScreenID.RolloverPrevention, "RolloverPreventionScreen");
            Screen(database, SpecialScreenID.PassengerCam, "UnityEngine.UI.RawImage");
            Screen(database, SpecialScreenID.Results, "TellaDor.HUD.ParamsScreen");
            Screen(database, SpecialScreenID.Gif, "GifPlayer", "UnityEngine.UI.RawImage", "UnityEngine.Canvas");
            return database;
        }

        private static void Screen(SpecialScreenDatabase database, SpecialScreenID id, string screenClass, params string[] classNames)
        {
            GameObject prefab = Resources.BuildPrefab(() =>
            {
                GameObject screen = new GameObject(id + "Screen");
                screen.AddComponent<RectTransform>();
                Component special = screenClass == null ? null : SceneBuilder.Add(screen, screenClass);
                SceneBuilder.Components<Component>(screen, classNames);
                if (screen.GetComponent<Canvas>() != null)
                {
                    SceneBuilder.Set(special, "canvas", screen.GetComponent<Canvas>());
                }

                if (id == SpecialScreenID.RolloverPrevention)
                {
                    foreach (string part in new[] { "dial", "leftPosition", "rightPosition", "vehicle" })
                    {
                        SceneBuilder.Set(special, part, Child(screen, part).transform);
                    }
                }
                else if (id == SpecialScreenID.Results)
                {
                    SceneBuilder.Set(special, "exitButton", Child(screen, "ExitButton", typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>());
                    SceneBuilder.Set(special, "menuRoot", Child(screen, "MenuRoot"));
                    SceneBuilder.Set(special, "bottonMenu", Child(screen, "BottomMenu"));
                    foreach (string row in new[] { "genericParamPrefab", "totalResultParamPrefab", "enterParamPrefab" })
                    {
                        SceneBuilder.Set(special, row, Resources.BuildPrefab(ResultRow));
                    }
                }

                return screen;
            });
            database.specialScreens.Add(new ScreenIdValuePair { id = id, screenGo = prefab });
        }

        /// <summary>
        /// A row of the results screen: its title and value texts.
        /// </summary>
        private static GameObject ResultRow()
        {
            GameObject row = SceneBuilder.Object("ParamRow", "TellaDor.HUD.HDES_InfoParam");
            Component info = SceneBuilder.Of(row, "TellaDor.HUD.HDES_InfoParam");
            SceneBuilder.Set(info, "m_Title", Child(row, "Title", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
            SceneBuilder.Set(info, "m_value", Child(row, "Value", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
            return row;
        }

        private static GameObject Child(GameObject parent, string name, params System.Type[] components)
        {
            GameObject child = new GameObject(name, components);
            child.transform.SetParent(parent.transform);
            return child;
        }

        /// <summary>
        /// The performance debugger of the starting scene: its manager, the FPS counter beside it (which its hotkey shows and
        /// hides, and the FPS window reads), and the VR debugger (a child) that it shows with it when a headset is present.
        /// Built inactive: it wakes once its scene's context has injected it.
        /// </summary>
        public static GameObject PerformanceDebugger()
        {
            GameObject debugger = new GameObject("PerformanceDebugger");
            debugger.SetActive(false);
            Component manager = SceneBuilder.Add(debugger, "FENVENIA.PerformanceDebugger.Windows.PerformanceDebuggerManager");
            SceneBuilder.Set(SceneBuilder.Add(debugger, "FENVENIA.PerformanceDebugger.Windows.PerformanceFPSManager"), "afps", debugger.AddComponent<CodeStage.AdvancedFPSCounter.AFPSCounter>());
            GameObject vr = new GameObject("VRPerformanceDebugger");
            vr.transform.SetParent(debugger.transform);
            SceneBuilder.Set(manager, "vrpd", vr);
            return debugger;
        }
    }
}
