/*
 * Copies the brake pedal value from the data bus into a PlayMaker float, either once when the
 * state is entered or every frame when everyFrame is set. Reads are skipped while the bus service
 * is absent or not ready, so BrakeLevel keeps its previous value.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets brake pression level and store it in a Float Variable")]

    public class GetBrakeLevel : FsmStateAction
    {
        private IDataBusService busService;
        public FsmFloat BrakeLevel;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IDataBusService busService)
        {
            this.busService = busService;
        }

        public override void OnEnter()
        {
            DoGetBrakeLevel();
            // Without everyFrame the action finishes right after one read, so OnUpdate never runs.
            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            DoGetBrakeLevel();
        }
        private void DoGetBrakeLevel()
        {
            if (ObjectUtil.IsNotNull(busService) && busService.IsServiceReady)
            {
                BrakeLevel.Value = busService.Read<float>(DataBusKey.BrakePedal);
            }
        }
    }
}
