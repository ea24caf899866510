/*
 * PlayMaker action that blocks or unblocks one door of the main vehicle, chosen by index. It acts
 * once on entering the state, or again every frame while everyFrame is set.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace VehicleDynamics.FSM
{
    public class BlockDoor : BaseVehicleAction<IDoorCollection>
    {
        [UIHint(UIHint.FsmBool)]
        public FsmInt doorIndex;
        [UIHint(UIHint.FsmBool)]
        public FsmBool block;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;


        public override void Reset()
        {
            doorIndex = null;
            block = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            // base.OnEnter must run first because it fills component, which DoBlockDoor
            // dereferences.
            base.OnEnter();

            DoBlockDoor();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoBlockDoor();
        }

        void DoBlockDoor()
        {
            // The flag decides the call. For example, block true with index 2 calls Block(2), and
            // false calls Unblock(2).
            if(block.Value)
                component.Block(doorIndex.Value);
            else
                component.Unblock(doorIndex.Value);
        }
    }
}
