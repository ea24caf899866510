/*
 * Exception type for vehicle dynamics errors, with the four usual constructors: none, message,
 * message with inner exception, and serialization.
 */
using System;

namespace VehicleDynamics
{
    [Serializable]
    public class VehicleDynamicsException : Exception
    {
        public VehicleDynamicsException() { }
        public VehicleDynamicsException(string message) : base(message) { }
        public VehicleDynamicsException(string message, Exception inner) : base(message, inner) { }
        protected VehicleDynamicsException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
