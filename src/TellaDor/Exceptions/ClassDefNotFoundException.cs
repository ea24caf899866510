/*
 * Exception that stores a class id and builds its message from it, saying the class was not found
 * or is empty; derived exceptions reuse the protected id.
 */
using System;

namespace TellaDor.Exceptions
{
    public class ClassDefNotFoundException : Exception
    {
        protected string id;
        public ClassDefNotFoundException(string classId)
        {
            this.id = classId;
        }
        public override string Message
        {
            get
            {
                return "Clase [" + id + "] no encontrada o vacia";
            }
        }
    }
}
