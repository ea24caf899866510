/*
 * A parameters HUD component exposing blind-spot and lane images; initialization defers to the
 * base class and showing does nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class RearviewHUDComponent : AbstractParametersHComponent
    {
        public Image BlindSpotImage;
        public Image LaneImage;

        public override string ComponentID
        {
            // Full type name, e.g. TellaDor.HUD.RearviewHUDComponent.
            get { return GetType().ToString(); }
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
        }

        public override void ShowComponent(object screenData)
        {
        }
    }
}
