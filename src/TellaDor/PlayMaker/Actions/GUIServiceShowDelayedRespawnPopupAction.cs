/*
 * Shows a popup after a real-time delay and relays the vehicle service's completed-spawn
 * notification as an FSM event. On entering, it disables the input map named "Rearviews" and
 * builds popup data from the key fields, the close time and the accept-button flag. It then
 * subscribes to the spawn notification and starts a coroutine that shows the popup after the
 * delay. Closing the popup closes the last popup and finishes the action. Leaving the state
 * unsubscribes and re-enables the input map.
 */
using System.Collections;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR GUIService")]
    [System.Obsolete("Hay que darle una vuelta. No spawnea. Refactor mlopez")]
    public class GUIServiceShowDelayedRespawnPopupAction : GUIFsmStateAction
    {
        #region Injected Dependencies

        [Inject] private ISpawnPointService _spawnPointService;
        [Inject] private IVehicleService _vehicleService;
        [Inject] private IInputMapService _inputMapService;

        #endregion


        public string titleLocKey;
        public string descriptionLocKey;
        public string popupPrefabNameID = "DefaultBlockPopupPrefab";
        public bool showAcceptButton = false;
        public FsmFloat delayedTime;
        /// <summary>
        /// Close after this time the popup.
        /// </summary>
        [HutongGames.PlayMaker.Tooltip("Close at the time of the variable.")]
        public FsmFloat closeAtVar;
        [UIHint(UIHint.Variable)]
        public FsmEvent spawnCompletedEvent;

        public override void OnEnter()
        {
            base.OnEnter();

            _inputMapService.SetMapEnabled("Rearviews", false);

            PopUpData popupData = ScriptableObject.CreateInstance<PopUpData>();
            // The title and message are given the key strings exactly as set in the fields.
            popupData.title = titleLocKey;
            popupData.message = descriptionLocKey;
            popupData.closeAt = closeAtVar.Value;

            // Only the accept button can be requested here, so the value is 1 or 0.
            int buttons = showAcceptButton ? 1 : 0;
            popupData.buttons = buttons;

            _vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;

            StartCoroutine(Show(delayedTime.Value, popupData));
        }

        public override void OnExit()
        {
            // Pairs with the subscription in OnEnter, so spawn notifications reach this action
            // only while its state is active.
            _vehicleService.OnCompletedSpawn -= HandleOnCompletedSpawn;
            _inputMapService.SetMapEnabled("Rearviews", true);
        }

        private IEnumerator Show(float value, PopUpData popupData)
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so the delay still runs when time is
            // scaled to 0.
            yield return new WaitForSecondsRealtime(value);

            guiService.ShowPopup(popupData, popupPrefabNameID, CloseFunction, POPUP_CLOSE_MODE.ALL);
        }

        private void HandleOnCompletedSpawn()
        {
            Fsm.Event(spawnCompletedEvent);
        }

        protected bool CloseFunction(string val)
        {
            guiService.CloseLastPopup();

            Finish();

            return false;
        }
    }
}
