/*
 * Difficulty levels Easy (0), Medium and Hard; Easy is the default argument in two ITrafficService
 * difficulty spawns.
 */
namespace TellaDor.Services
{
    public enum TDifficulty
    {
        Easy,
        Medium,
        Hard
    }
}
