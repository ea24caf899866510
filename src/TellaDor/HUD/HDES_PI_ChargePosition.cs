/*
 * Charge-position selectables for three axes (longitudinal, vertical and lateral) with three
 * buttons each, plus one GameObject per axis category.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_ChargePosition : AbstractHComponentDescriptor
    {
        public Selectable LongitudinalChargeFrontalButton;
        public Selectable LongitudinalChargeCenterButton;
        public Selectable LongitudinalChargeBackButton;
        public Selectable VerticalChargeTopButton;
        public Selectable VerticalChargeBottomButton;
        public Selectable VerticalChargeUniformButton;
        public Selectable LateralChargeRightButton;
        public Selectable LateralChargeLeftButton;
        public Selectable LateralChargeCenterButton;
        /// <summary>
        /// One category object for each axis above, in the same longitudinal, vertical, lateral
        /// order.
        /// </summary>
        public GameObject LongitudinalChargeCategory;
        public GameObject VerticalChargeCategory;
        public GameObject LateralChargeCategory;

    }
}
