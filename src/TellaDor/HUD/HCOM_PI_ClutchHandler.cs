/*
 * Fills a clutch bar from telemetry and hides the whole clutch display when telemetry reports an
 * automatic gearbox.
 */
using static TellaDor.Services.DriverTargetService;
using TellaDor.Services.Telemetry;
using System.Collections;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_ClutchHandler : HCOM_PI_PedalHandler
    {
        private HDES_ClutchDescriptor _descriptor;

        public HCOM_PI_ClutchHandler(HDES_ClutchDescriptor clutchDescriptor)
        {
            _descriptor = clutchDescriptor;
        }

        /// <summary>
        /// The check starts before the base call and keeps polling by itself until telemetry
        /// answers.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = GetComponent<HDES_ClutchDescriptor>();
            _pedalDescriptor = _descriptor;

            StartCoroutine(CheckAutomatic());

            base.InitializeComponent(screen, descriptor);
        }

        /// <summary>
        /// -1 marks "no reading yet", so the loop polls once per fixed update until IsAutomatic has
        /// a value. Only a reading of 1 hides the clutch; any other value keeps it shown.
        /// </summary>
        private IEnumerator CheckAutomatic()
        {
            var wait = new WaitForFixedUpdate();
            float isAutomatic = -1;
            while (isAutomatic == -1)
            {
                isAutomatic = _telemetryService.TryGetValue(TelemetryId.IsAutomatic, out float read) ? read : -1;
                yield return wait;
            }

            if (isAutomatic == 1)
            {
                DisabledComponents();
            }
        }

        /// <summary>
        /// Disabling the component also stops Update from filling the bar.
        /// </summary>
        private void DisabledComponents()
        {
            _descriptor.Panel.SetActive(false);
            _descriptor.Text.transform.parent.gameObject.SetActive(false);
            enabled = false;
        }


        protected override void Update()
        {
            if (!Initialized)
            {
                return;
            }

            if (_telemetryService.TryGetValue(TelemetryId.ClutchPedal, out float value))
            {
                _pedalHandler.FillUpdate(value);
            }
        }
    }
}
