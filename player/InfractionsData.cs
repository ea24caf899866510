using TellaDor.Services.Infraction;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The detectors of SimulationScene's road-vehicle infractions prefab (the infraction installer's
    /// infractionServicePrefab; the machinery and Algoryx prefabs hold their own): one inactive child a detector, which
    /// the infraction service activates and starts when the exercise applies it, each with its infraction id and its
    /// category (security for what endangers, efficiency for what wastes fuel or wears the vehicle), and the overturn's
    /// angle.
    /// </summary>
    public static class InfractionsData
    {
        private static readonly (string className, InfractionId id, Category category)[] Detectors =
        {
            ("TellaDor.Services.Infraction.SettedSpeedLimitInfraction", InfractionId.SettedSpeedLimit, Category.Security),
            ("TellaDor.Services.Infraction.ModerateWeatherSpeedLimitInfraction", InfractionId.SpeedLimitModerateWeather, Category.Security),
            ("TellaDor.Services.Infraction.ExtremeWeatherSpeedLimitInfraction", InfractionId.SpeedLimitExtremeWeather, Category.Security),
            ("TellaDor.Services.Infraction.SpeedLimitOnIcyTrack", InfractionId.SpeedLimitOnIcyTrack, Category.Security),
            ("TellaDor.Services.Infraction.SpeedLimitOnAquaplaning", InfractionId.SpeedLimitAquaplaning, Category.Security),
            ("TellaDor.Services.Infraction.SpeedLimitCrashInfraction", InfractionId.SpeedLimitCrash, Category.Security),
            ("TellaDor.Services.Infraction.CollisionInfraction", InfractionId.Collision, Category.Security),
            ("TellaDor.Services.Infraction.ConeCollisionInfraction", InfractionId.ConeCollision, Category.Security),
            ("TellaDor.Services.Infraction.OverturnInfraction", InfractionId.Overturn, Category.Security),
            ("TellaDor.Services.Infraction.InclinationInfraction", InfractionId.Inclination, Category.Security),
            ("TellaDor.Services.Infraction.NeutralGearDrivingInfraction", InfractionId.NeutralGearDriving, Category.Security),
            ("TellaDor.Services.Infraction.BrakeOnIcyTrackInfraction", InfractionId.BrakeOnIcyTrack, Category.Security),
            ("TellaDor.Services.Infraction.BrakeOnAquaplaningInfraction", InfractionId.BrakeOnAquaplaning, Category.Security),
            ("TellaDor.Services.Infraction.ExtremeWeatherBrakeInfraction", InfractionId.BrakeExtremeWeather, Category.Security),
            ("TellaDor.Services.Infraction.DrivingWithHandbrakeInfraction", InfractionId.HandBrake, Category.Efficiency),
            ("TellaDor.Services.Infraction.WrongGearShiftInfraction", InfractionId.WrongGearShift, Category.Efficiency),
            ("TellaDor.Services.Infraction.FreeAccelerationInfraction", InfractionId.FreeAcceleration, Category.Efficiency),
            ("TellaDor.Services.Infraction.GearShiftAccelerationInfraction", InfractionId.GearShiftAcceleration, Category.Efficiency),
            ("TellaDor.Services.Infraction.AggressiveDriving", InfractionId.AggressiveDriving, Category.Efficiency),
            ("TellaDor.Services.Infraction.RetarderInfraction", InfractionId.BadRetarder, Category.Efficiency),
            ("TellaDor.Services.Infraction.WrongIgnitionInfraction", InfractionId.WrongIgnition, Category.Efficiency),
        };

        /// <summary>
        /// The detectors of the machinery infractions prefab that apply to the wheel loader: its speed limit, collisions,
        /// overturn and inclination, the handbrake, and its unloading (out of a right zone, or while moving).
        /// </summary>
        private static readonly (string className, InfractionId id, Category category)[] MachineryDetectors =
        {
            Detectors[0], Detectors[6], Detectors[8], Detectors[9], Detectors[14],
            ("TellaDor.Services.Infraction.UnloadInWrongPlaceInfraction", InfractionId.UnloadInWrongPlace, Category.Efficiency),
            ("TellaDor.Services.Infraction.UnloadWhileMovingInfraction", InfractionId.UnloadWhileMoving, Category.Security),
        };

        public static void AddDetectors(GameObject prefab)
        {
            Add(prefab, Detectors);
        }

        public static void AddMachineryDetectors(GameObject prefab)
        {
            Add(prefab, MachineryDetectors);
        }

        private static void Add(GameObject prefab, (string className, InfractionId id, Category category)[] detectors)
        {
            foreach ((string className, InfractionId id, Category category) in detectors)
            {
                GameObject child = new GameObject(id.ToString());
                child.SetActive(false);
                child.transform.SetParent(prefab.transform);
                Component detector = SceneBuilder.Add(child, className);
                SceneBuilder.Set(detector, "id", id);
                SceneBuilder.Set(detector, "category", category);
            }

            // The overturn's inspector angle: a pitch or roll of 60 degrees.
            SceneBuilder.Set(prefab.transform.Find(InfractionId.Overturn.ToString()).GetComponent<InfractionMonobehaviour>(), "inclinationForInfraction", 60f);
        }
    }
}
