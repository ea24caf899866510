/*
 * Traffic levels None to Many with explicit values 0 to 3; ITrafficService.TrafficIntensity is a
 * float, not this enum.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using VehicleFactory;
using Math = System.Math;

namespace TellaDor.Services
{
    public enum TrafficIntensity
    {
        None = 0,
        Few = 1,
        Medium = 2,
        Many = 3
    }
}
