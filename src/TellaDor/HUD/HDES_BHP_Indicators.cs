/*
 * Descriptor pairing a Needle with a FilledBar for each of three gauges: fuel, water temperature
 * and hydraulic oil temperature, all set in the inspector.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_BHP_Indicators : AbstractHComponentDescriptor
    {
        [SerializeField]
        public Needle FuelNeedle;

        [SerializeField]
        public FilledBar FuelBar;

        [SerializeField]
        public Needle WaterTemperatureNeedle;

        [SerializeField]
        public FilledBar WaterTemperatureBar;

        [SerializeField]
        public Needle HydraulicOilTemperatureNeedle;

        [SerializeField]
        public FilledBar HydraulicOilTemperatureBar;
    }
}
