/*
 * Serializable vehicle base shared by motor vehicles and trailers, adding nothing to
 * ItemWithVariables.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class Vehicle : ItemWithVariables { }
}
