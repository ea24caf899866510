/*
 * PlayMaker action that blocks or unblocks the main vehicle's ramp from an FsmBool, once on
 * entering the state or every frame while everyFrame is set.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace VehicleDynamics.FSM
{
    [ActionCategory("User Vehicle")]
    public class BlockRamp : BaseVehicleAction<IRampControl>
    {
        [UIHint(UIHint.FsmBool)]
        public FsmBool block;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;


        public override void Reset()
        {
            block = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            DoBlock();

            // Without everyFrame the action ends at once. Otherwise OnUpdate keeps reapplying the
            // current block value, so later changes to the variable take effect.
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoBlock();
        }

        void DoBlock()
        {
            if(block.Value)
                component.Block();
            else
                component.Unblock();
        }
    }
}
