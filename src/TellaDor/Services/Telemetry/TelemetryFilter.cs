/*
 * A Unity ScriptableObject asset that holds only a list of integer ids.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
    public class TelemetryFilter : ScriptableObject
    {
        public List<int> idsToAdd;
    }
}
