/*
 * Asset holding a list of integer ids, handed by TelemetryService to TelemetryConfig.GetConfig.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
    public class TelemetryToBabel : ScriptableObject
    {
        public List<int> idsToSend;
    }
}
