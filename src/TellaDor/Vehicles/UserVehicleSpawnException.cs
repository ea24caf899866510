/*
 * Exception for a vehicle used before it is spawned or ready; the parameterless form supplies a
 * default message pointing to IsReady().
 */
using System;

namespace TellaDor.Vehicles
{
    public class UserVehicleSpawnException : Exception
    {
        public UserVehicleSpawnException() : base(notReady())
        {
               
        }

        public UserVehicleSpawnException(string msg) : base(msg)
        {
            
        }

        static string notReady()
        {
            return "The vehicle is not spawned or is not ready. Use IsReady() to be sure";
        }
    }
}
