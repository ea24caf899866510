/*
 * PlayMaker action that copies the main vehicle ramp's fully-retracted and fully-extended states
 * into FSM bools, once on entering the state or every frame.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace VehicleDynamics.FSM
{
    [ActionCategory("User Vehicle")]
    public class GetRampValues : BaseVehicleAction<IRampControl>
    {
        [UIHint(UIHint.FsmBool)]
        public FsmBool isFullyRetracted;

        [UIHint(UIHint.FsmBool)]
        public FsmBool isFullyExtended;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;


        public override void Reset()
        {
            isFullyRetracted = null;
            isFullyExtended = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            DoGetValues();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetValues();
        }

        void DoGetValues()
        {
            // Each output is optional. A null variable is skipped, so the action can report
            // retracted only, extended only, or both. When the ramp is partway, both values come
            // out false only if the component reports it that way.
            if (isFullyRetracted != null) isFullyRetracted.Value = component.IsFullyRetracted;
            if (isFullyExtended != null) isFullyExtended.Value = component.IsFullyExtended;
        }
    }
}
