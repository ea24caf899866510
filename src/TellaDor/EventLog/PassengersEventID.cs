/*
 * Passenger event codes with fixed numbers; the boarding and unboarding codes are not consecutive.
 */
namespace TellaDor.EventLog
{
    public enum PassengersEventID
    {
        BOARD_COMMON_PASSENGERS = 106,
        BOARD_HANDICAPPED_PASSENGERS = 243,
        UNBOARD_COMMON_PASSENGERS = 107,
        UNBOARD_HANDICAPPED_PASSENGERS = 244,
        RELEASE_PASSENGERS_REQUESTS = 138
    }
}
