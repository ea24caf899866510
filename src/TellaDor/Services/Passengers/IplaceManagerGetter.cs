
/*
 * Declares a lookup of the place manager for a given passenger type.
 */
namespace TellaDor.Services.Passengers
{
    public interface IPlaceManagerGetter
    {
        PlaceManager GetPlaceManager(PassengerType type);
    }
}
