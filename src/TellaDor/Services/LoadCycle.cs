using System;

namespace TellaDor.Services
{
    /// <summary>
    /// One load-and-dump cycle of a machine: the most it carried, the largest fill ratio reached,
    /// how much it unloaded, how much it lost on the way, and how long the cycle took.
    /// </summary>
    [Serializable]
    public class LoadCycle
    {
        public float MaxPayload;
        public float MaxCargoRatio;
        public float CargoUnloaded;
        public float LostCargo;
        public float TimeInSeconds;
    }
}
