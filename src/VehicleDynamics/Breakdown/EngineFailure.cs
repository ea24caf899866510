/*
 * An engine fault with only an identity and a label; breaking or repairing it just flips the base
 * flag.
 */
using UnityEngine;
using TellaDor.Vehicles;
using System;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class EngineFailure : Breakdown
    {
        public override Id Id => Id.EngineFailure;
        public override string Locution => "Locution_0050";
    }
}
