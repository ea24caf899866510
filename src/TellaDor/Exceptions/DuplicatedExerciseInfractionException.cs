/*
 * Reuses the base exception's stored id but overrides the message to say that the infraction id is
 * already defined.
 */
namespace TellaDor.Exceptions
{
    public class DuplicatedExerciseInfractionException : ClassDefNotFoundException
    {
        public DuplicatedExerciseInfractionException(string infractionId) : base(infractionId)
        {
        }
        public override string Message
        {
            get
            {
                return "Infraction Id [" + id + "] ya esta definida";
            }
        }
    }
}
