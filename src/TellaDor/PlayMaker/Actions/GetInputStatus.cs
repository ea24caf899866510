/*
 * Polls a button action through the input service and stores the bool that GetButton returns, once
 * or every frame. The action is chosen by the integer id in input, which the editor draws from
 * RewiredActions. Nothing is written while the service is missing or not ready.
 */
using HutongGames.PlayMaker;
using Rewired;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets the security belt status of the User Vehicle and store it in a Bool Variable")]
    public class GetInputStatus : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmBool status;

        [ActionIdProperty(typeof(RewiredActions))]
        public FsmInt input;

        private IInputService inputService;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IInputService inputService)
        {
            this.inputService = inputService;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetInput();

            if (!everyFrame)
            {
                Finish();
            }
        }
        
        public override void OnUpdate()
        {
            DoGetInput();
        }

        public void DoGetInput()
        {
            if ( ObjectUtil.IsNotNull(inputService) && inputService.IsServiceReady)
            {
                // With everyFrame off, the bool is a single snapshot taken when the state was
                // entered.
                status.Value = inputService.GetButton(input.Value);
            }
        }

    }
}
