/*
 * Descriptor of Image telltales for hand brake, traction and stability systems, belt, differential
 * lock, wiper, airbag and two separate stop request variants, each assigned in the Inspector.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_AbsAsrOthers : AbstractHComponentDescriptor
    {
        public Image HandBrake;

        public Image ASR;

        public Image ABS;

        public Image ESP;

        public Image ASREngaged;

        public Image ESPEngaged;

        public Image Belt;
        
        public Image DifferentialLock;

        public Image StabilitySensor;

        public Image Wiper;
        //Can be parked or Can't be parked
        public Image StopRequestedCommon;

        //Handicapped
        public Image StopRequestedHandicapped;

        public Image Airbag;
    }
}
