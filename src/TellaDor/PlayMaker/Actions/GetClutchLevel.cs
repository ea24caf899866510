/*
 * Copies the clutch pedal value from the data bus into a PlayMaker float, once on state entry or
 * every frame with everyFrame. While the bus service is missing or not ready, nothing is read and
 * ClutchLevel keeps whatever it held.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets clutch pression level and store it in a Float Variable")]

    public class GetClutchLevel : FsmStateAction
    {
        private IDataBusService busService;
        public FsmFloat ClutchLevel;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IDataBusService busService)
        {
            this.busService = busService;
        }

        public override void OnEnter()
        {
            DoGetClutchLevel();
            // Finishing here ends the action after a single snapshot, so OnUpdate is not called.
            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            DoGetClutchLevel();
        }
        private void DoGetClutchLevel()
        {
            if (ObjectUtil.IsNotNull(busService) && busService.IsServiceReady)
            {
                ClutchLevel.Value = busService.Read<float>(DataBusKey.ClutchPedal);
            }
        }
    }
}
