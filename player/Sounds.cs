using UnityEngine;

namespace Player
{
    /// <summary>
    /// The audio managers that the SceneAudioService prefab holds as its children, for the product's road vehicles: the
    /// engine (its speed and rpm, the reverse alarm in reverse, gear -1), the gears, the horn, the bus's doors and stop
    /// bell, the weather, the breakdowns' and warnings' sounds and the driving's; and each vehicle's own (its VehicleSounds,
    /// which the scene audio puts on it) as its kind has them.
    /// </summary>
    public static class Sounds
    {
        public static void Managers(GameObject sceneAudio)
        {
            // The engine, the gears, the horn, the bus's doors; the weather's ambience; the breakdowns' and warnings' sounds
            // (the error panel's, the tyre's blowout, the speed limiter's and an infraction's notification, played by its
            // audio source); the driving's (a gear change without the clutch, collisions, the cabin).
            foreach ((string name, string manager) in new[]
            {
                ("Engine", "MotorAudioManager"), ("Gears", "GearAudioManager"), ("Horn", "HornAudioManager"), ("BusDoors", "OpenBusDoorAudioManager"),
                ("Weather", "EnvironmentAudioManager"), ("ErrorPanel", "ErrorPanelAudioManager"), ("TireBlast", "TireBlastAudioManager"),
                ("SpeedLimit", "SpeedLimitAudioManager"), ("WrongGear", "WrongGearAudioManager"),
                ("Collision", "VehicleCollisionAudioManager"), ("Interior", "VehicleInteriorAudioManager"),
            })
            {
                GameObject child = Resources.BuildPrefab(() => SceneBuilder.Object(name, "TellaDor.Services.Audio.Managers." + manager));
                child.transform.SetParent(sceneAudio.transform);
            }

            SceneBuilder.Set(sceneAudio.GetComponentInChildren<TellaDor.Services.Audio.Managers.MotorAudioManager>(true), "ReverseGear", -1);
            GameObject infractions = Resources.BuildPrefab(() => SceneBuilder.Object("Infractions", "InfractionsAudioManager", "UnityEngine.AudioSource"));
            infractions.transform.SetParent(sceneAudio.transform);
            SceneBuilder.Set(infractions.GetComponent<InfractionsAudioManager>(), "_audioSource", infractions.GetComponent<AudioSource>());
        }

        /// <summary>
        /// The mining scenery's ambience, an object of its scene that the scene's injection finds by its tag.
        /// </summary>
        public static void Mineland()
        {
            SceneBuilder.Object("Ambience", "TellaDor.Services.Audio.Managers.MinelandEnvironmentAudioManager", "MultiTag").GetComponent<MultiTag>().AddTag(Tags.SceneInjectable);
        }

        /// <summary>
        /// Each user vehicle's own audio managers (its VehicleSounds, variable 3): the truck's and the bus's ignition (start,
        /// run, stop); the bus's crowd, interior, ramp and passengers' noises by how full it is; the wheel loader's machinery
        /// engine (start, run, stop and the starter, in place of the truck's ignition), its rolling and its bucket's sand
        /// (loading and dumping).
        /// </summary>
        public static void Vehicles(VehicleDatabase.DataModel.UserData data)
        {
            foreach ((string key, string[] managers) in new[]
            {
                (VehicleData.TruckMenuKey, new[] { "TruckIgnitionAudioManager" }), (Passengers.BusMenuKey, new[] { "TruckIgnitionAudioManager", "BusAudioManager" }),
                (Mining.LoaderMenuKey, new[] { "MachineryEngineAudioManager", "MachineryRollingAudioManager", "MachinerySandAudioManager" }),
            })
            {
                VehicleSounds sounds = SceneBuilder.Serialized(ScriptableObject.CreateInstance<VehicleSounds>());
                SceneBuilder.Set(sounds, "_audioManagers", System.Array.ConvertAll(managers, manager => SceneBuilder.Prefab(manager, "TellaDor.Services.Audio.Managers." + manager)));
                VehicleData.Write(data.userVehicles.GetByMenuKey(key), 3, sounds);
            }
        }

        /// <summary>
        /// A traffic car's sound, which the spawner finds in the car: its manager (a car's engine, by the car's speed).
        /// </summary>
        public static void TrafficCar(GameObject car)
        {
            GameObject sound = SceneBuilder.Object("Sound", "TrafficAudioManager");
            SceneBuilder.Set(sound.GetComponent<TrafficAudioManager>(), "trafficType", TrafficAudioManager.TrafficType.Car);
            sound.transform.SetParent(car.transform, false);
        }
    }
}
