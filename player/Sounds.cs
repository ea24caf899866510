using UnityEngine;

namespace Player
{
    /// <summary>
    /// The audio managers that the SceneAudioService prefab holds as its children, for the product's road vehicles: the
    /// engine (its speed and rpm, the reverse alarm in reverse, gear -1), the truck's ignition (start, run, stop), the gears,
    /// the horn and the bus's doors and stop bell.
    /// </summary>
    public static class Sounds
    {
        public static void Managers(GameObject sceneAudio)
        {
            foreach ((string name, string manager) in new[]
            {
                ("Engine", "MotorAudioManager"), ("Ignition", "TruckIgnitionAudioManager"), ("Gears", "GearAudioManager"),
                ("Horn", "HornAudioManager"), ("BusDoors", "OpenBusDoorAudioManager"),
            })
            {
                GameObject child = Resources.BuildPrefab(() => SceneBuilder.Object(name, "TellaDor.Services.Audio.Managers." + manager));
                child.transform.SetParent(sceneAudio.transform);
            }

            SceneBuilder.Set(sceneAudio.GetComponentInChildren<TellaDor.Services.Audio.Managers.MotorAudioManager>(true), "ReverseGear", -1);

            // The weather's ambience; the breakdowns' and warnings' sounds (the error panel's, the tyre's blowout, the speed
            // limiter's and an infraction's notification, played by its audio source); the driving's (a gear change without
            // the clutch, collisions, the cabin).
            foreach ((string name, string manager) in new[]
            {
                ("Weather", "TellaDor.Services.Audio.Managers.EnvironmentAudioManager"), ("ErrorPanel", "TellaDor.Services.Audio.Managers.ErrorPanelAudioManager"),
                ("TireBlast", "TellaDor.Services.Audio.Managers.TireBlastAudioManager"), ("SpeedLimit", "TellaDor.Services.Audio.Managers.SpeedLimitAudioManager"),
                ("Infractions", "InfractionsAudioManager,UnityEngine.AudioSource"), ("WrongGear", "TellaDor.Services.Audio.Managers.WrongGearAudioManager"),
                ("Collision", "TellaDor.Services.Audio.Managers.VehicleCollisionAudioManager"), ("Interior", "TellaDor.Services.Audio.Managers.VehicleInteriorAudioManager"),
            })
            {
                GameObject child = Resources.BuildPrefab(() => SceneBuilder.Object(name, manager.Split(',')));
                child.transform.SetParent(sceneAudio.transform);
            }

            SceneBuilder.Set(sceneAudio.GetComponentInChildren<InfractionsAudioManager>(true), "_audioSource", sceneAudio.GetComponentInChildren<AudioSource>(true));
        }

        /// <summary>
        /// The mining scenery's ambience, an object of its scene that the scene's injection finds by its tag.
        /// </summary>
        public static void Mineland()
        {
            SceneBuilder.Object("Ambience", "TellaDor.Services.Audio.Managers.MinelandEnvironmentAudioManager", "MultiTag").GetComponent<MultiTag>().AddTag(Tags.SceneInjectable);
        }
    }
}
