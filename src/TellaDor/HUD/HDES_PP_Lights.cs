/*
 * Descriptor with Image references for five lighting states, the warning, and both blinkers, all
 * assigned in the Inspector.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PP_Lights : AbstractHComponentDescriptor
    {

        public Image BeamLights;
        public Image FullBeamLights;
        public Image FrontFogLights;
        public Image RearFogLights;
        public Image PositionLights;

        public Image Warning;
        public Image LeftBlinker;
        public Image RightBlinker;
    }
}
