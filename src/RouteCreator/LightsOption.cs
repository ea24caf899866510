/*
 * Lists the four light states, from off to emergency, as the ints 0 to 3.
 */
namespace RouteCreator {
    public enum LightsOption : int {
        off = 0,
        left = 1,
        right = 2,
        emergency = 3,
    }
}
