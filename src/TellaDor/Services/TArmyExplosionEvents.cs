/*
 * Army event kinds; suspiciousVehicle is 0 and is also ITrafficService's default for explosion
 * spawns.
 */
namespace TellaDor.Services
{
    public enum TArmyExplosionEvents
    {
        suspiciousVehicle,
        deadAnimal
    }
}
