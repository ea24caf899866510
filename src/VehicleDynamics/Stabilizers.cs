/*
 * Passes left and right stabilizer inputs to a StabilizersControl on the vehicle's root object,
 * zeroing them while the engine is not working, and reports positions and movement back.
 * CreateIfVehicleHasStabilizers returns null when that component is absent.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    /// <summary>
    /// Simplificación del componente StabilizersControl
    /// </summary>
    public class Stabilizers : IStabilizers
    {
        public float LefttInput { get; private set; }
        public float RightInput { get; private set; }

        private StabilizersControl stabilizersControl;
        private IEngine engine;

        public static Stabilizers CreateIfVehicleHasStabilizers(Vehicle vehicle)
        {
            StabilizersControl stabilizersControl = vehicle.VehicleBase.GetComponent<StabilizersControl>();
            if (stabilizersControl != null)
            {
                var engine = vehicle.GetInteriorComponent<IEngine>();
                return new Stabilizers(stabilizersControl, engine);
            }
            return null;
        }

        private Stabilizers(StabilizersControl stabilizersControl, IEngine engine)
        {
            this.stabilizersControl = stabilizersControl;
            this.engine = engine;
        }

        public void SetLeftInput(float input)
        {
            // The stored input is what was sent, so after the engine stops the old input stays in
            // effect until the next call.
            LefttInput = engine.IsWorking() ? input : 0;
            stabilizersControl.leftInput = LefttInput;
        }

        public void SetRightInput(float input)
        {
            RightInput = engine.IsWorking() ? input : 0;
            stabilizersControl.rightInput = RightInput;
        }

        public float LeftPositionRatio
        {
            get { return stabilizersControl.leftPosition; }
        }

        public float RightPositionRatio
        {
            get { return stabilizersControl.rightPosition; }
        }

        public Vector3 LeftPosition
        {
            get { return stabilizersControl.leftStabilizer.joint.transform.position; }
        }

        public Vector3 RightPosition
        {
            get { return stabilizersControl.rightStabilizer.joint.transform.position; }
        }

        public bool IsMoving()
        {
            // A side counts as moving when its input pushes toward an end its position ratio has
            // not reached. Left input 0.3 at ratio 0.4 is moving, at ratio 1 it is not, and input
            // 0 never is. This goes by command and ratio, not by measured motion.
            bool leftMoving = (LefttInput > 0 && LeftPositionRatio < 1) || (LefttInput < 0 && LeftPositionRatio > 0);
            bool rightMoving = (RightInput > 0 && RightPositionRatio < 1) || (RightInput < 0 && RightPositionRatio > 0);

            return leftMoving || rightMoving;
        }
    }
}
