/*
 * Lights descriptor with a main group of eight Images for beam, fog, position, work and rotary
 * lights and a secondary group of three for the warning and blinkers, all assigned in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_Lights : AbstractHComponentDescriptor
    {
        //Main Group
        public Image BeamLights;

        public Image FullBeamLights;

        public Image FrontFogLights;

        public Image RearFogLights;

        public Image PositionLights;

        public Image FrontWorkLights;

        public Image RearWorkLights;

        public Image RotaryLight;

        //Secondary Group
        public Image Warning;

        public Image LeftBlinker;

        public Image RightBlinker;
    }
}
