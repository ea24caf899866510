/*
 * Shows a localized interlude message and appends a seconds counter that goes up once per second
 * while the message stays shown. ShowMessage sets the label, stops any counter coroutine already
 * running and starts a new one; HideMessage and OnDestroy stop it. The _isRunning flag keeps the
 * coroutine loop going and also tells ShowMessage whether an earlier coroutine must be stopped
 * first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_Interlude : AbstractHComponentWithMessagingSupport
    {
        public HDES_Interlude InterludeDescriptor;

        private IEnumerator _updateTimerProc;
        private bool _isRunning;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            InterludeDescriptor = descriptor as HDES_Interlude;
        }

        public override void ShowMessage(IHUDMessage message)
        {
            InterludeMessageData data = message as InterludeMessageData;
            if (data != null && InterludeDescriptor != null && InterludeDescriptor.messageLabel != null && isActiveAndEnabled)
            {
                InterludeDescriptor.messageLabel.text = Localization.Get(data.message);

                // The old coroutine is stopped before a new one starts so that two counters never
                // write to the same label.
                if (_isRunning)
                {
                    _isRunning = false;
                    StopCoroutine(_updateTimerProc);
                }

                // The text captured here is the localized message without a counter, so every tick
                // formats "message [3]" and does not add onto the earlier count.
                _updateTimerProc = UpdateTimer(InterludeDescriptor.messageLabel.text);
                _isRunning = true;
                StartCoroutine(_updateTimerProc);
            }
        }

        public override void HideMessage()
        {
            _isRunning = false;
            if (_updateTimerProc != null)
                StopCoroutine(_updateTimerProc);
        }

        private IEnumerator UpdateTimer(string message)
        {
            int counter = 0;
            var waitForSeconds = new WaitForSeconds(1);

            while (_isRunning)
            {
                // The first tick comes after one second, so the label first shows the counter as
                // 1.
                yield return waitForSeconds;

                counter++;
                InterludeDescriptor.messageLabel.text = string.Format("{0} [{1}]", message, counter);
            }
        }

        public override void ShowComponent(object screenData) { }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
