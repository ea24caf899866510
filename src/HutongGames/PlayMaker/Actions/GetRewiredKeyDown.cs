using UnityEngine;
using HutongGames.PlayMaker;
using Zenject;
using TellaDor.Services;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Checks if the given key is pressed down
    /// </summary>
    [ActionCategory(ActionCategory.Input)]
    public class GetRewiredKeyDown : FsmStateAction
    {
        #region Public Properties
        [RequiredField]
        public int rewiredActionsKey;

        [UIHint(UIHint.FsmEvent)]
        public FsmEvent sendEvent;
        #endregion

        #region Private Properties
        [Inject]
        private IInputService _inputService;
        #endregion

        /// <summary>
        /// Resets the properties
        /// </summary>
        public override void Reset()
        {
            sendEvent = null;
            rewiredActionsKey = 0;
        }

        /// <summary>
        /// PlayMaker OnEnter Function
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            // The subscription lives only while the state is active, and OnExit removes it so a
            // press in another state does not send the event.
            _inputService.SubscribeButtonPressed(OnRewiredKeyPressed, rewiredActionsKey);
        }

        /// <summary>
        /// PlayMaker OnExit Function
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            _inputService.UnsubscribeButtonPressed(OnRewiredKeyPressed, rewiredActionsKey);
        }

        /// <summary>
        /// Event when Key Pressed.
        /// </summary>
        private void OnRewiredKeyPressed(InputEventData eventData)
        {
            // This unsubscribes at once so only the first press is handled. OnExit still calls
            // UnsubscribeButtonPressed again for the same handler.
            _inputService.UnsubscribeButtonPressed(OnRewiredKeyPressed, rewiredActionsKey);
            Fsm.Event(sendEvent);
            Finish();
        }
    }
}
