/*
 * PlayMaker action that finds the main vehicle's door nearest to a world position and stores that
 * door's index in an FSM int. It runs once or every frame.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace VehicleDynamics.FSM
{
    public class GetClosestDoor : BaseVehicleAction<IDoorCollection>
    {
        [RequiredField]
        public FsmVector3 origin;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [ActionSection("Store")]
        [UIHint(UIHint.FsmBool)]
        public FsmInt doorIndex;


        public override void Reset()
        {
            origin = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            DoGetClosest();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetClosest();
        }

        void DoGetClosest()
        {           
            UnityEngine.Vector3 pos = origin.Value;
            int minIndex;
            Door minD;
            // The collection returns both the index and the Door itself. Only the index is written
            // out, and the Door is discarded.
            component.GetClosestDoor(pos, out minIndex, out minD);

            // With everyFrame set, the stored index follows origin as it moves, so the nearest
            // door can change from frame to frame.
            doorIndex.Value = minIndex;
        }
    }
}
