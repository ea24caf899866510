using System.Collections;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Pedal indication of the in-game screen: a panel drawn in the prefab that is shown while a
    /// pedal indication message is up. It starts hidden, so the screen looks it up among inactive
    /// objects; a message with hideAt above zero hides it again after that many seconds.
    /// </summary>
    public class HCOM_PedalIndicationPanel : AbstractHComponentWithMessagingSupport
    {
        private IEnumerator hideRoutine;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            gameObject.SetActive(false);
        }

        public override void ShowComponent(object screenData)
        {
        }

        public override void ShowMessage(IHUDMessage message)
        {
            if (!(message is PedalIndicationMessageData))
                return;

            gameObject.SetActive(true);

            if (hideRoutine != null)
            {
                StopCoroutine(hideRoutine);
                hideRoutine = null;
            }

            if (message.hideAt > 0)
            {
                hideRoutine = HideAt(message.hideAt);
                StartCoroutine(hideRoutine);
            }
        }

        public override void HideMessage()
        {
            if (hideRoutine != null)
            {
                StopCoroutine(hideRoutine);
                hideRoutine = null;
            }

            gameObject.SetActive(false);
        }

        private IEnumerator HideAt(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            hideRoutine = null;
            gameObject.SetActive(false);
        }
    }
}
