/*
 * Stores the speed limit of the user's lane, shifted by modifier, in a float. When the traffic
 * service is missing or not ready it stores positive infinity, so any finite speed compares below
 * it.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]

    public class GetRoadSpeed : FsmStateAction
    {
        private ITrafficService TraficService;
        public FsmFloat maxRoadSpeed;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;
        public float modifier;

        [Inject]
        public void PostInject(ITrafficService TraficService)
        {
            this.TraficService = TraficService;
        }
        public override void OnEnter()
        {
            base.OnEnter();
            DoGetSpeed();

            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            DoGetSpeed();
        }
        private void DoGetSpeed()
        {
            // For example, a lane speed of 90 with modifier -10 stores 80. modifier is a plain
            // float set in the inspector, not an FSM variable.
            maxRoadSpeed.Value = TraficService != null && TraficService.IsServiceReady ? TraficService.GetUserLaneSpeed() + modifier : float.PositiveInfinity;
        }
    }
}
