/*
 * Vehicle event codes with explicit values, ranging from 7 up to 253.
 */
namespace TellaDor.EventLog
{
    public enum VehicleEventID
    {
        LOAD_CHANGE = 7,
        SPAWN = 100,
        FUEL_LACK = 112,
        BUS_STOP_REQUEST = 107,
        VEHICLE_RESTORED = 26,
        WIND_DIRECTION = 253
    }
}
