/*
 * Obstacle kinds covering crossing entities and hazards. The numbering does not line up with
 * TCrossingEntityType: 3 is dog here but tornado there.
 */
namespace TellaDor.Services
{
    public enum TrafficObstacles
    {
        pedestrian,
        animal,
        bicycle,
        dog,
        horse,
        cow,
        pig,
        emergencyVehicle,
        accident,
        brokendownVehicle,
        barricade,
        ambush
    }
}
