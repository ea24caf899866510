/*
 * Reuses the base exception's stored id but changes only the message, to say that the infraction
 * id is not valid.
 */
namespace TellaDor.Exceptions
{
    public class InfractionIdNotValidException : ClassDefNotFoundException
    {
        public InfractionIdNotValidException(string infractionId) : base(infractionId)
        {
        }
        public override string Message
        {
            get
            {
                return "Infraction Id [" + id + "] no valido";
            }
        }
    }
}
