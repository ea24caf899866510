/*
 * Five charge-level selectables, named for 0, 25, 50, 75 and 100.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_ChargeLevel : AbstractHComponentDescriptor
    {
        public Selectable Charge00Button;
        public Selectable Charge25Button;
        public Selectable Charge50Button;
        public Selectable Charge75Button;
        public Selectable Charge100Button;
    }
}
