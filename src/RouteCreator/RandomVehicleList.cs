/*
 * Lists three choices of random vehicle set; trucksAndCars is zero, the default value.
 */
namespace RouteCreator
{
    public enum RandomVehicleList
    {
        trucksAndCars,
        trucks,
        cars
    };
}
