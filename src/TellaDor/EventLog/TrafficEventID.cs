/*
 * Traffic event codes with explicit, non-sequential values; INTENSITY_CHANGED, at 8, is the lowest
 * and ARMY_EXPLOSION_EVENT, at 273, is the highest.
 */
namespace TellaDor.EventLog
{
    public enum TrafficEventID
    {
        OBSTACLE_CREATED = 20,
        CROSSING_ENTITY_CREATED = 21,
        TRAFFIC_CLEARED = 24,
        TORNADO = 114,
        VEHICLE_SPAWNED = 113,
        INTENSITY_CHANGED = 8,
        CROSSING_ENTITY_CLEARED = 116,
        TRAIN_SPAWNED = 245,
        OVERTAKING_VEHICLE = 258,
        TRAFFIC_JAM = 260,
        ARMY_EXPLOSION_EVENT = 273
    }
}
