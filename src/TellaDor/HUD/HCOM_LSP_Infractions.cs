/*
 * Keeps two-digit counters of security infractions and of all other infractions on the HUD, and in
 * VR pops up a message for new infractions. ShowComponent registers HandleOnInfraction with the
 * infraction service. Each event refreshes the counter for its category from the service's running
 * count. A per-id five-second throttle then decides whether to show a popup, which is built on one
 * reused InfractionPopupData instance. OnDestroy unregisters the handler and destroys that
 * instance.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Infraction;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using EnvironmentParams = TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.HUD
{
    public class HCOM_LSP_Infractions : AbstractHComponent
    {
        private IInfractionService _infractionService;
        private HDES_LSP_Infractions _descriptor;
        private InfractionPopupData _infractionData;
        private InfractionId _lastInfractionId;
        private float _lastInfractionTimestamp;

        [Inject]
        private void Construct(IInfractionService infractionService)
        {
            _infractionService = infractionService;
            // One popup data object is created here and refilled for every popup; OnDestroy
            // releases it.
            _infractionData = ScriptableObject.CreateInstance<InfractionPopupData>();
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _descriptor = (HDES_LSP_Infractions)ComponentDescriptor;
        }

        public override void ShowComponent(object screenData)
        {
            _infractionService.SubscribeAnyInfraction(HandleOnInfraction);
        }

        private void HandleOnInfraction(InfractionEventData infractionEventData)
        {
            // Security infractions go to InfractionsSlot and every other category goes to
            // PraxisSlot.
            UpdateCounterData(
                infractionEventData.Category == Category.Security
                    ? _descriptor.InfractionsSlot
                    : _descriptor.PraxisSlot, _infractionService.Count(infractionEventData.Category));
            
            // A repeat of the last id shows again only after more than 5 s since it was last
            // accepted. For the same id at t=10, t=13 and t=16, the popup appears at 10 and 16.
            // The timestamp moves only when this branch is taken.
            if (_lastInfractionId != infractionEventData.Id ||
                (_lastInfractionId == infractionEventData.Id && Time.time - _lastInfractionTimestamp > 5.0f))
            {
                _lastInfractionId = infractionEventData.Id;
                _lastInfractionTimestamp = Time.time;
                if (_guiService.IsVRActive)
                {
                    ShowInfractionPopup(infractionEventData);
                }
            }
        }

        private void ShowInfractionPopup(InfractionEventData infractionEventData)
        {
            _infractionData.message = infractionEventData.LocutionKey;
            _infractionData.autoClose = true;
            _infractionData.closeAt = 2.0f;
            _infractionData.InfractionCategory = infractionEventData.Category;
            _infractionData.ShowInVR = _guiService.IsVRActive;
                        
            GUIService.ShowPopup(_infractionData, "InfractionPopupPrefab", POPUP_CLOSE_MODE.ALL);
        }

        private void OnDestroy()
        {
            _infractionService?.UnSubscribeAnyInfraction(HandleOnInfraction);
            Destroy(_infractionData);
        }

        /// <summary>
        /// Slot 1 shows the tens and slot 0 the units of the count clamped to 0..99, so 7 shows 0
        /// and 7, and 150 shows 9 and 9. The list needs at least two texts.
        /// </summary>
        private static void UpdateCounterData(IReadOnlyList<Text> descriptorPraxisSlot, int count)
        {
            int countClamped = Mathf.Clamp(count, 0, 99);
            
            descriptorPraxisSlot[1].text = (countClamped / 10).ToString();
            descriptorPraxisSlot[0].text = (countClamped % 10).ToString();
        }
    }
}
