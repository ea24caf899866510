/*
 * Common setup for telemetry-driven bars: builds the handler through NewHandler, hides the target
 * band, sets the neutral fill colour, and finally marks the component initialized so the
 * subclasses' Update may run.
 */
using static TellaDor.Services.DriverTargetService;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_PedalHandler : GenericPanelHandlerPI
    {
        protected HDES_PedalDescriptor _pedalDescriptor;
        protected PedalHandler _pedalHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            NewHandler();

            if (_pedalDescriptor.HasTarget)
            {
                _pedalDescriptor.TargetTransform.gameObject.SetActive(false);
            }

            if (_pedalDescriptor.FillImage)
            {
                _pedalDescriptor.FillImage.color = _pedalDescriptor.NeutralColor;
            }

            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected virtual void NewHandler()
        {
            _pedalHandler = new PedalHandler(_pedalDescriptor);
        }
    }
}
