/*
 * Declares a lookup of the pathfinding graph manager for a given passenger type.
 */
using PathFinding;

namespace TellaDor.Services.Passengers
{
    public interface IGraphManagerGetter
    {
        GraphManager GetGraphManager(PassengerType type);
    }
}
