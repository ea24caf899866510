using System;
using SMKEnums;
using Sirenix.OdinInspector;
using SMKInterface;
using SMKXML;
using UnityEngine;
using TrafficAI;
using VehicleFactory;
using Util;
using Util.CoroutineUtils;
using Math = System.Math;

namespace TellaDor.Services
{
    /// <summary>
    /// Named traffic levels with integer values 0 to 3.
    /// </summary>
    public enum TrafficIntensity
    {
        None = 0,
        Few = 1,
        Medium = 2,
        Many = 3
    }
}
