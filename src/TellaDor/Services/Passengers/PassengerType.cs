/*
 * Lists passenger gender, localization type, handicapped or common type, and seated or standing
 * pose.
 */
namespace TellaDor.Services.Passengers
{
    public enum GenderType { Man, Woman }
    public enum LocalizationType { Caucasian, Afroamerican, Latin }
    public enum PassengerType { Handicapped, Common }
    public enum Pose { Seat, Stand }
}
