/*
 * Wraps the rearmost wheel-loader rig of a vehicle as a ripper, reusing the lift and tilt handling
 * of WheelLoaderWrapperBase. Instances come only from CreateIfRipper, which returns null when the
 * vehicle has no WheelLoaderControl.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    /// <summary>
    /// Simplificación del componente WheelLoaderWrapperBase 
    /// </summary>
    public class Ripper : WheelLoaderWrapperBase, IRipper
    {
        public bool InputsBlocked { get; set; }

        public static Ripper CreateIfRipper(Vehicle vehicle)
        {
            WheelLoaderControl loaderControl = Ripper.GetBackWheelLoader(vehicle.VehicleBase);
            if (loaderControl != null)
            {
                var engine = vehicle.GetInteriorComponent<IEngine>();
                return new Ripper(loaderControl, engine);
            }
            return null;
        }

        /// <summary>
        /// Picks the control whose boom joint has the smallest z in the vehicle root's local space,
        /// the most rearward along its forward axis. For example, z -3 beats z 2, and a tie keeps
        /// the first one found. Inactive children are included.
        /// </summary>
        private static WheelLoaderControl GetBackWheelLoader(VehicleBase vehicleBase)
        {
            WheelLoaderControl loaderControl = null;
            float distancValue = Mathf.Infinity;
            foreach (var lc in vehicleBase.GetComponentsInChildren<WheelLoaderControl>(true))
            {
                var liftTransform = lc.boomJoint.transform;
                var localPosition = vehicleBase.transform.InverseTransformPoint(liftTransform.position);

                if (localPosition.z < distancValue)
                {
                    distancValue = localPosition.z;
                    loaderControl = lc;
                }
            }

            return loaderControl;
        }

        private Ripper(WheelLoaderControl wheelLoaderControl, IEngine engine) : base(wheelLoaderControl, engine)
        {
        }
    }
}
