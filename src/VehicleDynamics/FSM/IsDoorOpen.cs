/*
 * PlayMaker action that stores whether the main vehicle's door at a given index is open into an
 * FSM bool, once or every frame.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace VehicleDynamics.FSM
{
    public class IsDoorOpen : BaseVehicleAction<IDoorCollection>
    {
        [UIHint(UIHint.FsmBool)]
        public FsmInt doorIndex;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [ActionSection("Store")]
        [UIHint(UIHint.FsmBool)]
        public FsmBool open;


        public override void Reset()
        {
            doorIndex = null;
            open = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            DoIsOpen();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoIsOpen();
        }

        void DoIsOpen()
        {
            // The index is passed to IsOpen as it is. A value that does not match a door is
            // handled, or not, by the door collection.
            open.Value = component.IsOpen(doorIndex.Value);
         }
    }
}
