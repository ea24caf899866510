/*
 * Descriptor of thirteen warning and failure icons, each a single Image set in the inspector. They
 * are caution, cooling liquid overheating, transmission oil pressure, transmission oil
 * temperature, engine oil pressure, engine oil temperature, fuel level, warning, engine
 * overheating, hydraulic oil temp, battery, transmission failure and hydraulic failure.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_MachineryFailures : AbstractHComponentDescriptor
    {
        [Header("Warning Failures Icons")]
        [SerializeField]
        public Image Caution;

        [SerializeField]
        public Image CoolingLiquidOverheating;

        [SerializeField]
        public Image TransmissionOilPressure;

        [SerializeField]
        public Image TransmissionOilTemperature;

        [SerializeField]
        public Image EngineOilPressure;

        [SerializeField]
        public Image EngineOilTemperature;

        [SerializeField]
        public Image FuelLevel;

        [SerializeField]
        public Image Warning;

        [SerializeField]
        public Image EngineOverHeating;

        [SerializeField]
        public Image HydraulicOilTemp;

        [SerializeField]
        public Image Battery;

        [SerializeField]
        public Image TransmissionFailure;

        [SerializeField]
        public Image HydraulicFailure;
    }
}
