/*
 * Feeds the shared PPInclinometerHandler from telemetry, polling pitch and roll every frame
 * instead of subscribing to the data bus.
 */
using TellaDor.HUD;
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_PI_PP_InclinometerHandler : GenericPanelHandlerPI
    {
        private HDES_IG_InclinometerPanel _descriptor;
        
        private PPInclinometerHandler _handler;
        
        /// <summary>
        /// Last values passed to the handler. They start at 0, so a first reading of exactly 0 does
        /// not call the handler.
        /// </summary>
        private float _pitching;
        private float _rolling;
        
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_IG_InclinometerPanel)descriptor;
            
            _handler = new PPInclinometerHandler(_descriptor);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        /// <summary>
        /// Each axis is forwarded only when TryGetValue succeeds and the value differs from the
        /// cached one, so unchanged readings skip the rotation update.
        /// </summary>
        protected override void Update()
        {
            if (_telemetryService.TryGetValue(TelemetryId.Pitching, out float pitching))
            {
                if (_pitching != pitching)
                {
                    SetPitching(pitching);
                }
            }
            
            if (_telemetryService.TryGetValue(TelemetryId.Rolling, out float rolling))
            {
                if (_rolling != rolling)
                {
                    SetRolling(rolling);
                }
            }
        }

        private void SetPitching(float angle)
        {
            _pitching = angle;
            _handler.SetPitching(angle);
        }
        
        private void SetRolling(float angle)
        {
            _rolling = angle;
            _handler.SetRolling(angle);
        }
    }
}
