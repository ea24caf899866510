/*
 * Shows the rounded vehicle speed as text while the motor status telemetry value is 1, and blanks
 * the text otherwise. Setup waits for the telemetry service to be ready, then destroys the
 * component's game object when no telemetry info exists. Update writes the text only after that
 * check has run.
 */
using Zenject;
using TellaDor.Services.Telemetry;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    //! Handler component to control all the logic regarding the components of the Speed Numbers screen.
    public class HCOM_PI_SpeedNumbers : AbstractHComponent
    {
        [Inject]
        private ITelemetryService _telemetryService;

        private HDES_GP_SpeedNumbers speedNumbersDescr;

        private bool _initialized ;

        private bool _enabled;

        private bool _isShutoff;
     
        public override void InitializeComponent(IHScreen screen,IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            speedNumbersDescr = descriptor as HDES_GP_SpeedNumbers;
            if (_telemetryService.IsServiceReady)
            {
                this.CheckTelemetry();
            }
            else
            {
                _telemetryService.OnServiceReady += this.OnServiceReady;
            }
        }

        private void OnServiceReady(IService service)
        {
            // Unsubscribes before checking so that later ready events do not run the check again.
            _telemetryService.OnServiceReady -= this.OnServiceReady;
            this.CheckTelemetry();
        }

        private void CheckTelemetry()
        {
            if (!_telemetryService.ExistsTelemetryInfo())
            {
                _enabled = false;
                Destroy(base.gameObject);
            }
            _initialized = true;
        }

        public override void ShowComponent(object screenData)
        {

        }

        private void Update()
        {
            if (_initialized)
            {
                SetTelemetry();
            }
        }

        private void SetTelemetry()
        {
            if (_telemetryService.GetValue(TelemetryId.MotorStatus) == 1)
            {
                // For example, a velocity of 57.6 is shown as "58".
                speedNumbersDescr.speedNumbers.text = Mathf.RoundToInt(_telemetryService.GetValue(TelemetryId.Velocity)).ToString();
                _isShutoff = false;
            }
            else
            {
                // This flag makes the text clear once per shutoff instead of every frame, and it
                // is reset when the motor reports status 1 again.
                if (!_isShutoff)
                {
                    speedNumbersDescr.speedNumbers.text = string.Empty;
                    _isShutoff = true;
                }
            }
        }
    }
}
