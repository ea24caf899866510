/*
 * Exception that carries only a message, passed straight to Exception.
 */
using System;

namespace VehicleDatabase
{
    public class VehicleDatabaseException : Exception
    {
        public VehicleDatabaseException(string msg) : base(msg)
        {
        }
    }
}
