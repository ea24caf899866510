/*
 * Declares the replay recorder contract and the ids that tag recorded data. A recorder reports its
 * id, a rate and the memory stream it writes into. NeedToRecord and Record take the same index,
 * and ShouldAddRecorder decides whether the recorder takes part.
 */
using TellaDor.ZMS;
using System;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// The short base type keeps every id within 16-bit range. Negative ids are reserved for the
    /// header and end markers, and recorder kinds start at one.
    /// </summary>
    public enum RecorderID : short
    {
        HEADER = -3,
        END_GAMEOBJECT = -2,
        END_RECORDER = -1,
        TRANSFORM = 1,
        /// <summary>
        /// Members after TRANSFORM count up by one implicitly, so CAMERAPIVOT is 2 and
        /// USERVEHICLE_WHEELS is 3. Inserting or reordering members shifts every later value, and
        /// no member has the value zero.
        /// </summary>
        CAMERAPIVOT,
        USERVEHICLE_WHEELS,
        USERVEHICLE_WIPERS,
        USERVEHICLE_GLASS,
        USERVEHICLE_BELLOW,
        USERVEHICLE_DOOR,
        USERVEHICLE_LIGHTS,
        USERVEHICLE_OPTIONALGO,
        PEDESTRIAN_ANIMATION,
        CYCLIST_ANIMATION,
        GRAPHICS_MATERIAL,
        TRAFFICVEHICLE_LIGHTS,
        TRAFFICVEHICLE_WHEELS,
        TRAFFICVEHICLE_PARTICLES,
        TRAFFIC_BUSSTOPS,
        TRAFFIC_LIGHTS,
        ENVIRONMENT,
        VEHICLE_SKIN,
        PARTICLE_SYSTEM,
        TRAFFIC_CRASH,
        USERVEHICLE_REARVIEWS,
        USERVEHICLE_HANDLEBAR,
        SNOWPLOW_BLADES,
        CROSSING_ENTITY_ANIMATOR,
        WHEELLOADER_TRANSFORMS,
        DUMPER_TRANSFORMS,
        EXCAVATOR_TRANSFORMS,
        SANDCARGO_ANIMATION,
        DEFORMABLEMESH,
        EXCAVATOR_TRACKS,
        SNOWPLOW,
        USERVEHICLE_ROTARYLIGHTS,
        GRAPHIC_VEHICLE,
        SNOW_PARTICLE_SYSTEM,
        PICKUP_CHAINS,
        PLATE,
        WHEELS,
        BACKHOE_TRANSFORMS,
        MACHINERY_BLADE,
        RIPPER,
        PASSENGER_PIECES,
        PASSENGER_TYPE,
        PASSENGER_ACTIVE,
        OPTIONAL_CARGO_PIECES,
        ATTACH_GRAPHIC_VEHICLE,
        POLICE_LIGHTS,
        AGXFORKLIFT,
        AGXTRANSFORMS,
        WIPERS,
        MULTIPLE_PLATE,        
        MULTIPLE_WHEELS,
        CIRCUIT_LINE,
        FREEROUTEPEDESTRIAN_ANIM,
        TRANSFORM_SCALE,
        PASSENGER_ANIMATION,
        LOADWEIGHT_LIGHTS,
        DEF_TERRAIN_PARTICLES,
        EXCAVATOR_LOADER_TRANSFORMS,
        SCENERY_CARGO,
        RAMP,
        INFRACTION,
        INFRACTION_POINTS,
        MOTOGRADER_TRANSFORMS,
        OFFSET_TEXTURE,
        DOLLY_TRANSFORMS,
        MULTIPLE_TRANSFORMS,
        /// <summary>
        /// ACTIVE_STATUS is the last id, at 68; appending new ids here leaves earlier values
        /// unchanged.
        /// </summary>
        ACTIVE_STATUS
    };
    /// <summary>
    /// Groups the replay version, the session header and the exercise into one value type.
    /// </summary>
    public struct ReplayTopInformation
    {
        public ReplayVersion version;
        public SessionInfo header;
        public ReplayExercise exercise;
    };

    /// <summary>
    /// OnDispose passes the recorder itself, so an owner can identify which recorder to drop.
    /// </summary>
    public interface IReplayRecorder
    {
        RecorderID ID { get; }
        int Rate { get; }
        System.IO.MemoryStream RecordStream { get; }
        void InitRecorder();
        void Record(int index);
        bool NeedToRecord(int index);
        bool ShouldAddRecorder();

        event Action<IReplayRecorder> OnDispose;
        void DefaultConfiguration();
    }

    /// <summary>
    /// Only v0 is defined, with value zero, so it is also the default of the enum.
    /// </summary>
    public enum ReplayVersion
    {
        v0
    };
}
