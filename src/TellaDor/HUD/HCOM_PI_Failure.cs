/*
 * Drives an instructor panel of breakdown buttons for the remote vehicle. On initialization it
 * hides the buttons whose breakdown id the vehicle does not list, and it registers handlers for
 * the REPAIR_FAILURES and REPAIR_FAILURE network messages. When shown, it subscribes to button
 * clicks. A click on a breakdown button marks it visually and disables its HCOM_PI_Value, while
 * the restore button, a repair-all message or a single repair message reverts buttons. A small
 * stack of recent clicks lets a BREAKDOWN network error undo the latest click.
 */
using Breakdown = VehicleDynamics.Breakdown;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_Failure : InstructorHComponent
    {
        [Inject] private INetworkMessageService networkMessageService;
        [Inject] private IVehicleService vehicleService;

        // Stack that puts selected PI failure buttons.
        private Stack<Selectable> selectables = new Stack<Selectable>();

        private HDES_PI_Failure failureDescriptor;
        private NetworkMessageID networkMessageId;
        private NetworkMessageID networkMessageRepairFailureId;

        /// <summary>
        /// The two registration ids are kept so that OnDestroy can unregister the same handlers.
        /// CheckItemsAvailability has to run after failureDescriptor is assigned, because it reads
        /// the descriptor's list.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            failureDescriptor = (HDES_PI_Failure)descriptor;

            networkMessageId = networkMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.REPAIR_FAILURES, OnRepairFailures);
            networkMessageRepairFailureId = networkMessageService.RegisterClientMessageHandler<IntNetMessage>(NetMessageType.REPAIR_FAILURE, OnRepairFailureId);

            CheckItemsAvailability();
        }

        private void CheckItemsAvailability()
        {
            foreach (BreakdownSelectable breakdownSelecable in failureDescriptor.BreakdownSelectables)
            {
                // The parent object is deactivated, so the button stops reporting IsActive().
                // Every later loop filters on IsActive(), so a hidden button never gets a click
                // listener and is skipped by every restore.
                if (!vehicleService.RemoteMotorVehicle.VehicleBreakdownsList.Contains(breakdownSelecable.id))
                {
                    breakdownSelecable.component.transform.parent.gameObject.SetActive(false);
                }
            }
        }

        private void OnRepairFailureId(BaseNetMessage message)
        {
            // A message of another type casts to null through 'as' and is ignored. The integer
            // value is read directly as a breakdown id.
            IntNetMessage intNetMessage = message as IntNetMessage;
            if (ObjectUtil.IsNotNull(intNetMessage) && ObjectUtil.IsNotNull(intNetMessage.value))
            {
                Breakdown.Id breakdownId = (Breakdown.Id)intNetMessage.value;
                OnVehicleRepair(breakdownId);
            }
        }

        private void OnRepairFailures(BaseNetMessage message)
        {
            RestoreAllFailure();
        }

        /// <summary>
        /// Breakdown buttons are only added here and removed in OnDisable. The restore button and
        /// onNetError are removed before being added, so repeated shows leave at most one
        /// subscription each.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            // Add listeners for buttons that are needed.
            foreach (BreakdownSelectable breakdownSelecable in failureDescriptor.BreakdownSelectables.FindAll(b => b.component.IsActive()))
            {
                breakdownSelecable.component.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }
            failureDescriptor.restoreButton.component.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            failureDescriptor.restoreButton.component.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;

            networkMessageService.onNetError -= OnNetError;
            networkMessageService.onNetError += OnNetError;
        }

        private void OnNetError(NetError obj)
        {
            // Stack.Pop throws on an empty stack, so the Count check is what keeps a BREAKDOWN
            // error with no recorded click harmless.
            if (obj == NetError.BREAKDOWN && selectables.Count > 0)
            {
                RestorePreviousState();
            }
        }

        private void RestorePreviousState()
        {
            // If the popped entry is the restore button, no breakdown button matches it and
            // nothing changes.
            Selectable previousSelectable = selectables.Pop();
            foreach (BreakdownSelectable breakdownSelecable in failureDescriptor.BreakdownSelectables.FindAll(b => b.component.IsActive()))
            {
                if (previousSelectable == breakdownSelecable.component)
                {
                    // Change to previous state
                    ToggleVisualActivation(breakdownSelecable.component, false);
                    breakdownSelecable.component.GetComponent<HCOM_PI_Value>().enabled = true;
                }
            }
        }
        
        private void OnClickPIButton(Selectable obj)
        {
            if (obj != null)
            {
                // Keeps at most two entries. Clicks A and B give [A, B], and a third click C
                // clears the stack and leaves [C].
                if (selectables.Count > 1)
                {
                    selectables.Clear();
                }
                selectables.Push(obj);
                // Restore button was clicked, need to restore all breakdowns.
                if (obj == failureDescriptor.restoreButton.component)
                {
                    // The restore button was pushed above, so a later BREAKDOWN error pops it and
                    // changes nothing.
                    RestoreAllFailure();
                    return;
                }

                foreach (BreakdownSelectable breakdownSelecable in failureDescriptor.BreakdownSelectables.FindAll(b => b.component.IsActive()))
                {
                    if (obj == breakdownSelecable.component)
                    {
                        ToggleVisualActivation(breakdownSelecable.component, true);
                        // Disabling HCOM_PI_Value is undone by RestorePreviousState,
                        // RestoreAllFailure and OnVehicleRepair, which each set it back to
                        // enabled.
                        breakdownSelecable.component.GetComponent<HCOM_PI_Value>().enabled = false;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Resets every visible button and leaves the click stack as it is. It is called both from
        /// the restore button and from the REPAIR_FAILURES message.
        /// </summary>
        private void RestoreAllFailure()
        {
            foreach (BreakdownSelectable breakdownSelecable in failureDescriptor.BreakdownSelectables.FindAll(b => b.component.IsActive()))
            {
                // Restore all breakdowns.
                ToggleVisualActivation(breakdownSelecable.component, false);
                breakdownSelecable.component.GetComponent<HCOM_PI_Value>().enabled = true;
            }
        }

        private void OnVehicleRepair(Breakdown.Id breakdownId)
        {
            // The id must match and the button must be visible. Find returns null when nothing
            // matches, and the guard below then skips the reset.
            BreakdownSelectable breakdownSelectable = failureDescriptor.BreakdownSelectables.Find(b => b.id == breakdownId && b.component.IsActive());
            if (ObjectUtil.IsNotNull(breakdownSelectable))
            {
                ToggleVisualActivation(breakdownSelectable.component, false);
                breakdownSelectable.component.GetComponent<HCOM_PI_Value>().enabled = true;
            }
        }

        /// <summary>
        /// Unsubscribes only the buttons still visible at this moment. The restore button and
        /// onNetError are not unsubscribed here, and the message handlers stay registered until destroy.
        /// </summary>
        private void OnDisable()
        {
            foreach (BreakdownSelectable breakdownSelecable in failureDescriptor.BreakdownSelectables.FindAll(b => b.component.IsActive()))
            {
                breakdownSelecable.component.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            }
        }

        private void OnDestroy()
        {
            networkMessageService.onNetError -= OnNetError;
            networkMessageService.UnRegisterClientMessageHandler(networkMessageId);
            networkMessageService.UnRegisterClientMessageHandler(networkMessageRepairFailureId);
        }
    }
}
