/*
 * Serializable trailer type that adds no members to Vehicle.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class Trailer : Vehicle { }
}
