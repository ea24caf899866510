/*
 * Descriptor for three needles, ammeter, brake pressure and diesel exhaust, each paired with a
 * float mid value.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_TP_FakeNeedles : AbstractHComponentDescriptor
    {
        //Ammeter Calibration
        [HideInInspector]
        public float AmmeterMidValue;
        /// <summary>
        /// The mid values are hidden from the Inspector but, being public, are still serialized
        /// with the component.
        /// </summary>
        public Needle AmmeterNeedle;
        
        //BrakePressure Calibration
        [HideInInspector]
        public float BrakePressureMidValue;
        public Needle BrakePressureNeedle;

        // DieselExhaust Calibration
        [HideInInspector]
        public float DieselExhaustMidValue;
        public Needle DieselExhaustNeedle;
    }
}
