/*
 * VR button variant that also resolves ActionOff's element in the same map and drives both
 * elements on each input update.
 */
using Rewired;

namespace TellaDor.HUD
{
    public class HCOM_InteractableSwitch_VR : HCOM_InteractableButton_VR
    {
        private HDES_InteractableSwitch_VR _desc;
        private int _elementIdentifierOff;

        #region Protected Methods

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _desc = (HDES_InteractableSwitch_VR)descriptor;
            base.InitializeComponent(screen, descriptor);

            _elementIdentifierOff = _map.GetFirstButtonMapWithAction(_desc.ActionOff).elementIdentifierId;

            Initialized = true;
        }

        /// <summary>
        /// Writes complementary values: isOn true presses the on element and releases the off one,
        /// and isOn false does the reverse.
        /// </summary>
        protected override void OnInputSourceUpdate()
        {
            if (!Initialized) return;
            _currentController.SetButtonValueById(_elementIdentifier, _desc.isOn);
            _currentController.SetButtonValueById(_elementIdentifierOff, !_desc.isOn);
        }

        #endregion Protected Methods
    }
}
