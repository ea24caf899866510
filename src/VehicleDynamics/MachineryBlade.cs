/*
 * Exposes the front-most WheelLoaderControl under the vehicle as a blade, reporting its lift and
 * tilt as boom and bucket positions.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public class MachineryBlade : WheelLoaderWrapperBase, IMachineryBlade
    {
        public static MachineryBlade CreateIfMachineryBlade(Vehicle vehicle)
        {
            WheelLoaderControl wheelLoaderControl = GetFrontWheelLoader(vehicle.VehicleBase);
            if (wheelLoaderControl != null)
            {
                var engine = vehicle.GetInteriorComponent<IEngine>();
                return new MachineryBlade(wheelLoaderControl, engine);
            }

            return null; 
        }
        private static WheelLoaderControl GetFrontWheelLoader(VehicleBase vehicleBase)
        {
            // Picks the control whose boom joint has the largest local z relative to the vehicle
            // root, including inactive children. Because the comparison is strict, a tie keeps the
            // first one found.
            WheelLoaderControl wheelLoaderControl = null;
            float maxForward = float.NegativeInfinity;
            foreach (WheelLoaderControl wlc in vehicleBase.GetComponentsInChildren<WheelLoaderControl> (true))
            {
                Transform boom = wlc.boomJoint.transform;
                Vector3 boomLocalPosition = vehicleBase.transform.InverseTransformPoint(boom.position);
                if (boomLocalPosition.z > maxForward)
                {
                    maxForward = boomLocalPosition.z;
                    wheelLoaderControl = wlc;
                }
            }

            return wheelLoaderControl;
        }
        public MachineryBlade(WheelLoaderControl backLoaderControl, IEngine engine) : base(backLoaderControl, engine) { }

        public float BoomPosition
        {
            get
            {
                return LiftPosition;
            }
        }

        public float BucketPosition
        {
            get
            {
                return TiltPosition;
            }
        }

    }
}
