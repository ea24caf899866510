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
        }
    }
}
