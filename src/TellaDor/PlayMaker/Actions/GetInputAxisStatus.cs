/*
 * Polls an analog input axis through the input service and stores its value in a float. The axis
 * is chosen by the integer action id in input, which the editor offers from the RewiredActions
 * list. Nothing is written while the service is missing or not ready.
 */
using HutongGames.PlayMaker;
using Rewired;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets axis value from input")]
    public class GetInputAxisStatus : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmFloat status;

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
            if (ObjectUtil.IsNotNull(inputService) && inputService.IsServiceReady)
            {
                // input.Value is read on every call, so changing the FSM int switches to another
                // axis without re-entering the state.
                status.Value = inputService.GetAxis(input.Value);           
            }
        }

    }
}
