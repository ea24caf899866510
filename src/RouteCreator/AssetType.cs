/*
 * Lists five route asset kinds, with fixed int values from zero to four.
 */
namespace RouteCreator {
    public enum AssetType : int {
        pedrestrian = 0,
        vehicle = 1,
        ball = 2,
        animal = 3,
        logsimVehicle = 4,
    }
}
