/*
 * Copies wheel, suspension and caliper transforms from the 3D model's wheel descriptor into the
 * matching physics wheel colliders. It does nothing for propulsion types other than Wheels.
 */
using System.Collections.Generic;
using VehicleDynamics;
using VehiclePhysics;

namespace TellaDor.Vehicles {
    public static class PropulsionTypeHelper {
        public static void Solve(PropulsionType propulsionType, UnityEngine.GameObject model3D, VPPIntegration vehicleIntegration) {
            if (propulsionType == PropulsionType.Wheels) {
                ResolveAxles(model3D.GetComponent<WheelsDescriptor>().axles, vehicleIntegration.axlesIntegrationList);
            }
        }
        /// <summary>
        /// Pairs graphic and physics axles by index with a nested scan, so every matching pair is
        /// filled. An axle with no match in the other list is left untouched.
        /// </summary>
        private static void ResolveAxles(IEnumerable<WheelsDescriptor.Axle> graphicAxles, IEnumerable<VPPIntegration.AxlePhysicIntegration> axlesIntegration) {
            foreach (WheelsDescriptor.Axle graphicAxle in graphicAxles) {
                foreach (VPPIntegration.AxlePhysicIntegration physicIntegrationAxle in axlesIntegration) {
                    if (graphicAxle.index == physicIntegrationAxle.axleIndex) {
                        FillPhysicAxle(graphicAxle, physicIntegrationAxle);
                    }
                }
            }
        }

        /// <summary>
        /// A physics axle with a unique wheel takes the graphic unique wheel; otherwise the left
        /// and right wheels are copied separately.
        /// </summary>
        private static void FillPhysicAxle(WheelsDescriptor.Axle graphicAxle, VPPIntegration.AxlePhysicIntegration physicAxle) {
            if (physicAxle.HasUniqueWheel) {
                FillPhysicWheel(graphicAxle.uniqueWheel, physicAxle.UniqueWheelCollider);
            } else {
                FillPhysicWheel(graphicAxle.leftWheel, physicAxle.LeftWheelCollider);
                FillPhysicWheel(graphicAxle.rightWheel, physicAxle.RightWheelCollider);
            }
        }

        private static void FillPhysicWheel(WheelsDescriptor.WheelDescriptor graphicWheel, VPWheelCollider physicWheel) {
            physicWheel.wheelTransform = graphicWheel.wheel;
            physicWheel.suspensionTransform = graphicWheel.suspension;
            physicWheel.caliperTransform = graphicWheel.caliper;
        }
    }
}
