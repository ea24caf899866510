namespace TellaDor.Services
{
    /// <summary>
    /// Ids of the simulator's network messages, sent as UNet message types (a short, above UNet's
    /// own ids). Each feature has its own block of a hundred; the deformable terrain messages are
    /// 901 (initial status) and 902 (tile modified), and the particles data response 1204.
    /// </summary>
    public enum NetMessageType : short
    {
        SPAWN_REQUEST = 101,
        SPAWN_RESPONSE,
        DESTROY_REQUEST,
        PI_SPAWNDISTANCE,
        PI_SPAWNRESPONSE,
        PI_USERSPAWNRESPONSE,

        PI_EVENT = 201,
        PI_CLOSED,
        PI_GOODBYE,
        PI_LEAVING_SESSION,
        SIM_CLOSE_SESSION,
        END_GAME,
        SESSIONTIME_REQUEST,
        SESSIONTIME_RESPONSE,

        VEHICLE_INFO = 301,
        VEHICLE_TRANSFORM_SYNCS,
        VEHICLE_TRANSFORM_UNSYNCS,
        REPAIR_FAILURE,
        REPAIR_FAILURES,
        ChangeSnowBladeFloatingMode,

        TELEMETRY = 401,
        TELEMETRY_REQUEST,

        INFRACTION_EVENT = 501,
        INFRACTION_MAXPOINTS_REQUEST,
        INFRACTION_MAXPOINTS_RESPONSE,
        INFRACTION_POINTS_EVENT,

        ENVIRONMENT_CONFIGURATION = 601,
        ENVIRONMENT_INITIALPRESET,
        ENVIRONMENT_INITIALPRESET_CHANGED,

        BOARD_PASSENGERS = 701,
        UNBOARD_PASSENGERS,
        RELEASE_PASSENGERS,
        PIECES_PASSENGERS_REQUEST,
        PIECES_PASSENGERS_RESPONSE,

        PIECES_CIRCUITLINES_REQUEST = 801,
        PIECES_CIRCUITLINES_RESPONSE,
        FREEROUTEARROW_INITSETTINGS_REQUEST,
        FREEROUTEARROW_INITSETTINGS_RESPONSE,

        DEFORMABLEMESH_INITIALSTATUS = 901,
        DEFORMABLEMESH_TILEMODIFIED = 902,

        UNLOAD_CARGO = 1001,
        UNLOAD_CARGO_INITIALSTATUS,

        TM_ASSET_STATUS_REQUEST = 1101,
        TM_ASSET_STATUS_RESPONSE,

        PARTICLES_DATA_RESPONSE = 1204,

        // The network message service's own messages.
        EXERCISE_CONFIGURATION_REQUEST = 1301,
        EXERCISE_CONFIGURATION_RESPONSE,
        NET_ERROR,
        // The instructor asks the host for the scene objects once it has loaded the scene.
        SCENE_OBJECTS_REQUEST
    }
}
