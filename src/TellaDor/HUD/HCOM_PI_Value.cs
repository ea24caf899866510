/*
 * A panel button that sends a PI_EVENT message with its action id to the server and raises
 * OnClickPIButton. With pressedTime zero or less, a pointer click sends at once. Otherwise the
 * selectable must be a Toggle, and each of its changes sends immediately; while it stays on, it
 * sends again after pressedTime seconds.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD 
{
    public class HCOM_PI_Value : AbstractHComponent, IPointerClickHandler
    {
		[Inject]
		private INetworkMessageService netService;
		public event Action<Selectable> OnClickPIButton;

        private bool _sendNetMessage = true;
        private HDES_PI_Value piDescriptor;
        private Selectable selectable;

        private bool scheduledMessage;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
			base.InitializeComponent(screen, descriptor);
            piDescriptor = descriptor as HDES_PI_Value;
            selectable = GetComponent<Selectable>();

            if (selectable is Toggle toggle && piDescriptor.pressedTime > 0) 
            {
                ((Toggle)selectable).onValueChanged.AddListener((a) => ToggleValueChanged());
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if(piDescriptor.pressedTime <= 0)
            {
                SendNetMessage();
			}
        }

        void ToggleValueChanged()
        {
            // ActivateToggleForTime suppresses the immediate send for the next change only, and
            // the flag is reset here.
            if (_sendNetMessage)
            {
                SendNetMessage();
            }
            else
            {
                _sendNetMessage = true;
            }

            if (((Toggle)selectable).isOn)
            {
                scheduledMessage = true;
                // With pressedTime 2, turning the toggle on sends once now and again 2 seconds
                // later, unless it is turned off first, which cancels the pending call.
                Invoke(nameof(SendNetMessage), piDescriptor.pressedTime);
            }
            else
            {
                CancelScheduledMessage();
            }

        }

        public void CancelScheduledMessage()
        {
            if (scheduledMessage)
            {
                CancelInvoke(nameof(SendNetMessage));
                scheduledMessage = false;
            }
        }

        void SendNetMessage()
        {
            OnClickPIButton?.Invoke(GetComponent<Selectable>());
			netService.ClientSendMessageToServer(NetMessageType.PI_EVENT, new PIEventNetMessage(piDescriptor.actionId));
            CancelScheduledMessage();
		}

        public void ActivateToggleForTime()
        {
            _sendNetMessage = false;
        }

        private void OnDestroy()
        {
            // Listeners were added only under this same condition.
            if(selectable is Toggle toggle && piDescriptor.pressedTime > 0)
            {
                toggle.onValueChanged.RemoveAllListeners();
            }
        }

        public override void ShowComponent(object screenData)
        {
            
        }
    }
}
