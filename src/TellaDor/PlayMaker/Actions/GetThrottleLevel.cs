/*
 * Copies the gas pedal reading from the data bus into a float, once or every frame with
 * everyFrame. This happens only while the bus service is present and ready; otherwise
 * ThrottleLevel keeps its old value.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets throttle pression level and store it in a Float Variable")]

    public class GetThrottleLevel : FsmStateAction
    {
        private IDataBusService busService;
        public FsmFloat ThrottleLevel;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IDataBusService busService)
        {
            this.busService = busService;
        }

        public override void OnEnter()
        {
            DoGetThrottleLevelLevel();
            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            DoGetThrottleLevelLevel();
        }
        private void DoGetThrottleLevelLevel()
        {
            if (ObjectUtil.IsNotNull(busService) && busService.IsServiceReady)
            {
                var gas = 0f;
                    // The success flag from TryRead is not used, so ThrottleLevel receives
                    // whatever value TryRead leaves in gas.
                    busService.TryRead<float>(DataBusKey.GasPedal, out gas);

                    ThrottleLevel.Value = gas;
            }
        }
    }
}
